/*
 * Keeps a local copy of the player's profile, currencies, regeneration timers, settings and
 * mission completions, filled from server responses. OnInitialDataUpdated runs at Startup and on
 * each INITIAL_DATA_UPDATED broadcast, taking the completion list and passing the rest to the
 * Update methods; Refresh fetches user data again and routes it through UpdateUserData.
 * UpdateUserData overwrites the stored fields, stamps the local time that Energy counts from,
 * sends install-age analytics events, broadcasts the change and reschedules the energy and stamina
 * notifications. Setting changes are stored locally at once and sent to the service by coroutine,
 * while mission completions are recorded locally and queried by mission ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Managers/Player Manager")]
public class PlayerManager : GameManager
{
    string _playerName;
    System.DateTime _installDate;

    bool _musicSetting;
    bool _soundSetting;
    bool _autoPilotSetting;
    int _combatSpeedSetting;
    int _tutorialSetting;

    public string PlayerName
    {
        get { return _playerName; }
    }

    public DateTime InstallDate
    {
        get { return _installDate; }
    }

    /// <summary>
    /// Each setting setter ignores an unchanged value, stores the new one immediately and sends it
    /// to the service as 1 or 0; OnUserFlagSet then broadcasts PLAYER_SETTING_UPDATED whatever the
    /// response says.
    /// </summary>
    public bool MusicSetting
    {
        get { return _musicSetting; }
        set
        {
            if (_musicSetting == value)
                return;
            _musicSetting = value;
            StartCoroutine(_service.SetUserFlag("music", (value ? 1 : 0), OnUserFlagSet));
        }
    }

    public bool SoundSetting
    {
        get { return _soundSetting; }
        set
        {
            if (_soundSetting == value)
                return;
            _soundSetting = value;
            StartCoroutine(_service.SetUserFlag("sound", (value ? 1 : 0), OnUserFlagSet));
        }
    }

    public bool AutoPilotSetting
    {
        get { return _autoPilotSetting; }
        set
        {
            if (_autoPilotSetting == value)
                return;
            _autoPilotSetting = value;
            StartCoroutine(_service.SetUserFlag("autopilot", (value ? 1 : 0), OnUserFlagSet));
        }
    }

    public int CombatSpeedSetting
    {
        get { return _combatSpeedSetting; }
        set
        {
            if (_combatSpeedSetting == value)
                return;
            // The stored value is kept within 1 to 4: setting 6 stores and sends 4, and setting 0
            // stores and sends 1.
            _combatSpeedSetting = Mathf.Clamp(value, 1, 4);
            StartCoroutine(_service.SetUserFlag("speed", _combatSpeedSetting, OnUserFlagSet));
        }
    }

    public int TutorialSetting
    {
        get { return _tutorialSetting; }
        set
        {
            if (_tutorialSetting == value)
                return;
            _tutorialSetting = value;
            StartCoroutine(_service.SetUserFlag("tutorial", _tutorialSetting, OnUserFlagSet));
        }
    }

    public Mission CurrentMission
    {
        get
        {
            // Never returns null: with no mission set, a new Mission with ID 0 is returned, a
            // fresh object on each read.
            Mission retVal = _currentMission;

            if (retVal == null)
            {
                retVal = new Mission();
                retVal.ID = 0;
            }

            return retVal;
        }
        set
        {
            _currentMission = value;
        }
    }

    protected Mission _currentMission;

    // currency
    protected int _gold;
    public int Gold
    {
        get { return _gold; }
    }

    protected int _warBonds;
    public int WarBonds
    {
        get { return _warBonds; }
    }

    protected int _energy;
    protected long _energyRechargeTime;
    protected int _maxEnergy;
    public int Energy
    {
        get
        {
            // Adds one point per full recharge interval since the last UpdateUserData, measured by
            // the local clock, capped at MaxEnergy; for example 5 stored, a 300-second interval
            // and 950 seconds elapsed give 5 + 3 = 8.
            return Math.Min(_energy + (int)Math.Floor((double)SecondsSinceLastUpdate / _energyRechargeTime), MaxEnergy);
        }
    }
    public long energyRechargeTime
    {
        get { return _energyRechargeTime; }
    }
    public long EnergyNotificationTime
    {
        get;
        set;
    }
    public int MaxEnergy
    {
        get { return _maxEnergy; }
    }

    protected int _stamina;
    protected long _staminaRechargeTime;
    protected long _lastStaminaTime;
    protected int _maxStamina;
    public int Stamina
    {
        get
        {
            // Counts from LastStaminaTime on the game clock, not from the local update time; for
            // example 3 stored, a 600-second interval and 1300 seconds since then give 3 + 2 = 5,
            // capped at MaxStamina and never below 0.
            int retVal = Math.Min(_stamina + (int)Math.Floor((double)(Managers.GameTime.seconds - _lastStaminaTime) / _staminaRechargeTime), MaxStamina);
            if (retVal < 0)
            {
                retVal = 0;
            }
            return retVal;
        }
    }
    public long StaminaNotificationTime
    {
        get;
        set;
    }
    public long StaminaRechargeTime
    {
        get { return _staminaRechargeTime; }
    }
    public long LastStaminaTime
    {
        get { return _lastStaminaTime; }
    }
    public int MaxStamina
    {
        get { return _maxStamina; }
    }

    protected int _salvagePoints;
    public int SalvagePoints
    {
        get { return _salvagePoints; }
    }

    protected int _maxSalvage;
    public int MaxSalvage
    {
        get { return _maxSalvage; }
    }

    protected int _maxCards;
    public int MaxCards
    {
        get { return _maxCards; }
    }

    protected int _activeDeckID;
    public int ActiveDeckID
    {
        get { return _activeDeckID; }
    }

    protected int _nameChanges;
    public int NameChanges
    {
        get { return _nameChanges; }
    }

    protected int _stars;
    public int Stars
    {
        get { return _stars; }
    }

    protected int _huntingLevel;
    public int HuntingLevel
    {
        get { return _huntingLevel; }
    }

    protected int _huntingWins;
    public int HuntingWins
    {
        get { return _huntingWins; }
    }

    protected int _trophyRating;
    public int TrophyRating
    {
        get { return _trophyRating; }
    }

    // arena
    protected int _battlesFought;
    public int BattlesFought
    {
        get { return _battlesFought; }
    }

    protected int _battlesRewarded;
    public int BattlesRewarded
    {
        get { return _battlesRewarded; }
    }

    public int BattlesRewardsRemaining
    {
        // Rewarded minus fought, for example 10 - 7 = 3; the result is negative if more battles
        // were fought than rewarded.
        get { return BattlesRewarded - BattlesFought; }
    }

    protected int _arenaRating;
    public int ArenaRating
    {
        get { return _arenaRating; }
    }

    protected int _arenaWins;
    public int ArenaWins
    {
        get { return _arenaWins; }
    }

    protected int _arenaLosses;
    public int ArenaLosses
    {
        get { return _arenaLosses; }
    }

    public int ArenaBattles
    {
        get { return _arenaWins + _arenaLosses; }
    }

    protected int _commanderUnlockRarity;
    public int CommanderUnlockRarity
    {
        get { return _commanderUnlockRarity; }
    }

    protected int _promotionPoints;
    public int PromotionPoints
    {
        get { return _promotionPoints; }
    }

    // level
    protected int _baseXP;
    public int BaseXP
    {
        get { return _baseXP; }
    }

    protected int _nextXP;
    public int NextXP
    {
        get { return _nextXP; }
    }

    protected int _level;
    public int Level
    {
        get { return _level; }
    }

    protected bool _gainedLevel;
    public bool GainedLevel
    {
        get
        {
            // Read-once flag: reading returns the pending value and clears it, so only the first
            // reader after a level gain sees true.
            bool retVal = _gainedLevel;
            _gainedLevel = false;
            return retVal;
        }
    }

    protected string _levelName;
    public string LevelName
    {
        get { return _levelName; }
    }

    // play tokens
    protected int _tokensBought;
    public int TokensBought
    {
        get { return _tokensBought; }
    }

    protected int _tokensSpent;
    public int TokensSpent
    {
        get { return _tokensSpent; }
    }

    protected long _shieldEndTime;
    public long ShieldEndTime
    {
        get { return _shieldEndTime; }
    }

    protected int _lastServerUpdateTime;
    public int LastServerUpdateTime
    {
        get { return _lastServerUpdateTime; }
    }
    protected long _lastLocalUpdateTime;
    public long LastLocalUpdateTime
    {
        get { return _lastLocalUpdateTime; }
    }

    public int SecondsSinceLastUpdate
    {
        get
        {
            // DateTime ticks are 100-nanosecond units, so the difference is turned into a TimeSpan
            // before truncating to whole units.
            System.TimeSpan ts = new System.TimeSpan(System.DateTime.Now.Ticks - _lastLocalUpdateTime);
            return (int)ts.TotalSeconds;
        }
    }

    public int MinutesSinceLastUpdate
    {
        get
        {
            System.TimeSpan ts = new System.TimeSpan(System.DateTime.Now.Ticks - _lastLocalUpdateTime);
            return (int)ts.TotalMinutes;
        }
    }

    List<ServiceMissionCompletionData> _completedMissions;
    public List<ServiceMissionCompletionData> CompletedMissions
    {
        get { return _completedMissions; }
    }

    public int CurrentLocationID
    {
        // Kept on the device in PlayerPrefs rather than on the server; 0 when never set.
        get { return PlayerPrefs.HasKey("currentlocationid") ? PlayerPrefs.GetInt("currentlocationid") : 0; }
        set { PlayerPrefs.SetInt("currentlocationid", value); }
    }

    public int MaxMissionCompleted
    {
        get
        {
            int maxMission = 0;

            // Highest mission ID among completed entries, 0 if there are none; it depends on ID
            // values, not on the order of completion.
            foreach (ServiceMissionCompletionData mc in _completedMissions)
            {
                if (mc.MissionID > maxMission && mc.IsCompleted)
                {
                    maxMission = mc.MissionID;
                }
            }

            return maxMission;
        }
    }

    public override void Startup()
    {
        Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);

        OnInitialDataUpdated();

        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
        _status = TManagerStatus.Shutdown;
    }

    void OnInitialDataUpdated()
    {
        InitResponse r = Managers.Initialization.LastResponse;

        // AddMissionCompletion later adds entries to this same list object.
        _completedMissions = r.MissionCompletions;

        // The maximums are set before UpdateUserData, which compares against them when scheduling
        // the full-recharge notifications.
        UpdateMaxEnergy(r.MaxEnergy);
        UpdateMaxStamina(r.MaxStamina);
        UpdateUserData(r.UserData);
        UpdateArenaBattleInfo(r.ArenaBattleInfo);
    }

    public void UpdateMaxEnergy(int maxEnergy)
    {
        _maxEnergy = maxEnergy;
    }

    public void UpdateMaxStamina(int maxStamina)
    {
        _maxStamina = maxStamina;
    }

    public void UpdateArenaBattleInfo(ServiceArenaBattleInfoData data)
    {
        // A null payload keeps the previous battle counts and skips the broadcast.
        if (data == null)
        {
            return;
        }

        _battlesFought = data.BattlesFought;
        _battlesRewarded = data.BattlesRewarded;

        Messenger.Broadcast("PLAYER_BATTLE_INFO_UPDATED");
    }

    public bool isProtected()
    {
        // Protected while the shield end time is later than the current game-clock seconds.
        return _shieldEndTime > Managers.GameTime.seconds;
    }

    public void UpdateUserData(ServiceUserData data)
    {
        Debug.Log("user data updated");
        
        // Nothing is changed or broadcast for a null payload, so the stored values and scheduled
        // notifications stay as they were.
        if (data == null)
        {
            return;
        }
        
        // _level is 0 before the first load, so the first update never counts as a level gain; a
        // later higher level sets the flag that GainedLevel hands out.
        if (_level > 0 && data.Level > _level)
        {
            _gainedLevel = true;
        }

        _playerName = data.Name;
        _gold = data.Money;
        _warBonds = data.Tokens;
        _energy = data.Energy;
        _stamina = data.Stamina;
        _energyRechargeTime = data.EnergyRechargeTime;
        _staminaRechargeTime = data.StaminaRechargeTime;
        _lastStaminaTime = data.LastStaminaTime;
        _salvagePoints = data.SalvagePoints;
        _maxSalvage = data.MaxSalvage;
        _maxCards = data.MaxCards;
        _nameChanges = data.NameChanges;
        _stars = data.Stars;
        _huntingLevel = data.HuntingLevel;
        _huntingWins = data.HuntingWins;
        _trophyRating = data.TrophyRating;
        _arenaRating = data.ArenaRating;
        _arenaWins = data.ArenaWins;
        _arenaLosses = data.ArenaLosses;
        _commanderUnlockRarity = data.CommanderUnlockRarity;
        _promotionPoints = data.PromotionPoints;
        _baseXP = data.BaseXP;
        _nextXP = data.NextXP;
        _level = data.Level;
        _levelName = data.LevelName;
        _tokensBought = data.TokensBought;
        _tokensSpent = data.TokensSpent;
        _shieldEndTime = data.ShieldEndTime;
        _activeDeckID = data.ActiveDeckID;
        _autoPilotSetting = data.Flags.AutoPilotOn;
        _soundSetting = data.Flags.SoundOn;
        _musicSetting = data.Flags.MusicOn;
        _combatSpeedSetting = data.Flags.Speed;
        _tutorialSetting = data.Flags.Tutorial;
        _installDate = data.InstallDate;


        // Install age is rounded to whole days, for example 6.6 days gives 7 and sends day7; the
        // else-if chain sends at most one event per call, and this method calls it again on each
        // update made on that rounded day.
        double days = Math.Round(DateTime.Now.Subtract(_installDate).TotalDays);

        if (days == 30)
        {
            Managers.Analytics.SendFilteredAdXEvent("day30");
        }
        else if (days == 14)
        {
            Managers.Analytics.SendFilteredAdXEvent("day14");
        }
        else if (days == 7)
        {
            Managers.Analytics.SendFilteredAdXEvent("day7");
        }
        else if (days == 3)
        {
            Managers.Analytics.SendFilteredAdXEvent("day3");
        }
        else if (days == 1)
        {
            Managers.Analytics.SendFilteredAdXEvent("day1");
        }

        // Reset here so Energy and SecondsSinceLastUpdate count from this moment against the
        // freshly stored _energy.
        _lastLocalUpdateTime = System.DateTime.Now.Ticks;
        _lastServerUpdateTime = data.LastUpdateTime;

        // Listeners are told only after all fields are written, so they read a complete profile.
        Messenger.Broadcast("PLAYER_DATA_UPDATED");
        Messenger.Broadcast("PLAYER_CURRENCY_UPDATED");
        Messenger.Broadcast("PLAYER_SETTING_UPDATED");

        // schedule local notifications.

        EnergyNotificationTime = 0;
        StaminaNotificationTime = 0;
        
        // Earlier notifications and the badge are cleared before scheduling, so only the
        // notifications for the new values stay pending.
        NotificationServices.CancelAllLocalNotifications();
        NotificationServices.ClearLocalNotifications();
        
		EtceteraBinding.setBadgeCount(0);
     
        // energy
        if( _energy < _maxEnergy ) 
        {
            // Recharge interval times missing points, counted from now, as Energy counts it.
            EnergyNotificationTime = _energyRechargeTime * (_maxEnergy - _energy);

            NotificationServices.ScheduleLocalNotification(
                new LocalNotification
                {
                    applicationIconBadgeNumber = 1,
                    fireDate = System.DateTime.Now.AddSeconds(EnergyNotificationTime),
                    alertBody = "Your Energy has been fully restored.  Return to your mission, Commander!"
                });
        }

        // stamina
        if (_stamina < MaxStamina)
        {
            // Interval times missing points, counted from now; for example 2 missing points at 600
            // seconds each fire the notification 1200 seconds from now.
            StaminaNotificationTime = _staminaRechargeTime * (MaxStamina - _stamina);

            NotificationServices.ScheduleLocalNotification(
                new LocalNotification
                {
                    applicationIconBadgeNumber = 1,
                    fireDate = System.DateTime.Now.AddSeconds(StaminaNotificationTime),
                    alertBody = "Your Stamina has been fully restored.  Time for battle!"
                });
        }
    }

    void OnUserFlagSet(SetUserFlagResponse response)
    {
        Messenger.Broadcast("PLAYER_SETTING_UPDATED");
    }

    public void AddMissionCompletion(int missionID, int star2, int star3, bool foundItem)
    {
        // On a repeat completion, or on the first of a mission that already has an entry, the
        // count rises, Star1 is set, stars keep their highest values, level stops at 10, and a
        // found item stays found.
        if (GetMissionCompletion(missionID) != null)
        {
            ServiceMissionCompletionData missionData = GetMissionCompletion(missionID);
            missionData.Completions++;
            missionData.Star1 = 1;
            
            if (missionData.Star2 < star2)
            {
                missionData.Star2 = star2;
            }

            if (missionData.Star3 < star3)
            {
                missionData.Star3 = star3;
            }

            if (missionData.Level < MissionManager.MAX_LEVEL)
            {
                missionData.Level++;
            }

            if (!missionData.FoundItem)
            {
                missionData.FoundItem = foundItem;
            }
        }
        else
        {
            // A first completion starts with one completion and Level 1, with Star1 set and the
            // given stars and item flag.
            _completedMissions.Add(new ServiceMissionCompletionData
            {
                MissionID = missionID,
                Completions = 1,
                Level = 1,
                Star1 = 1,
                Star2 = star2,
                Star3 = star3,
                FoundItem = foundItem
            });
        }
    }

    /// <summary>
    /// Needs an entry marked IsCompleted; an entry that exists but is not completed gives false.
    /// </summary>
    public bool HasCompletedMission(int missionID)
    {
        foreach (var m in _completedMissions)
        {
            if (m.MissionID == missionID && m.IsCompleted)
            {
                return true;
            }
        }

        return false;
    }

    public bool FoundMissionItem(int missionID)
    {
        foreach (var m in _completedMissions)
        {
            // Answers from the first entry with this ID whether or not it is completed; no entry
            // gives false.
            if (m.MissionID == missionID)
            {
                return m.FoundItem;
            }
        }

        return false;
    }

    public ServiceMissionCompletionData GetMissionCompletion(int missionID)
    {
        foreach (var m in _completedMissions)
        {
            // First matching entry or null; AddMissionCompletion uses null to choose between
            // updating an entry and adding one.
            if (m.MissionID == missionID)
            { 
                return m;
            }
        }

        return null;
    }

    public void Refresh()
    {
        // The reply arrives later through OnUserDataRetrieved; a failed result leaves the stored
        // data untouched.
        StartCoroutine(_service.GetUserData(OnUserDataRetrieved));
    }

    private void OnUserDataRetrieved(GetUserDataResponse response)
    {
        if(response.Response.Result)
        {
            UpdateUserData(response.UserData);
        }        
    }
}
