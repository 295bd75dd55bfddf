/*
 * Replays a server-computed battle on screen and relays the local player's card plays, surrender
 * and back-button input to the combat manager. Battle data arrives through the COMBAT_STARTED and
 * COMBAT_UPDATED messenger events and replaces _combatData. A repeating combat timer calls
 * OnNextStep, which walks each recorded turn through Begin, UpKeep, Draw, Play, Action and End and
 * applies its status effects, skills, draws and plays to the player and enemy panels. Stepping
 * pauses in Play while the active hand awaits a card, and resumes when new data arrives.
 * HandleOutcome stops the timers, locks gestures and shows the result popup for the combat type;
 * confirming it navigates away.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant;
using Tyrant.Data;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Combat/Battle UI Controller")]
public class BattleUIController : MonoBehaviour {

  //--------------------
  // Nested Classes
  //--------------------  
  public enum TCombatPhase {
    /// <summary>
    /// Phases run in this order within each turn; OnNextStep dispatches on the current value and
    /// each phase handler sets the next one.
    /// </summary>
    Begin, UpKeep, Draw, Play, Action, End
  }

  public enum TCombatMode {
    Normal
  }
  
  //--------------------
  // Constants
  //--------------------
  protected const float LIVE_REFRESH_TIME = 3.0f;
  /// <summary>
  /// Set by OnPollingEscalationRequested; DoTurnStart puts the normal interval back at the start of
  /// every turn.
  /// </summary>
  protected const float LIVE_REFRESH_TIME_ESCALATED = 0.25f;
  /// <summary>
  /// Divided by the player's CombatSpeedSetting, so a speed of 2 gives a 0.5 second step.
  /// </summary>
  protected const float COMBAT_TIMER_INVERVAL = 1.0f;
  /// <summary>
  /// Fixed UID handed to DetailCard.LoadCard in OpenDetailCard.
  /// </summary>
  protected const int DETAIL_CARD_UID = -2000;
  /// <summary>
  /// Stored in _selectedDetailUID when a tapped card's detail is closed again; the field itself
  /// starts at 0.
  /// </summary>
  protected const int UID_NOT_SET = -1000;
  
  //--------------------
  // Public Variables
  //--------------------
  public CombatFieldPanel FieldPanel;
  public CombatArea PlayerPanel;
  public CombatArea EnemyPanel;
  public tk2dTextMesh TurnLabel;
  public CombatBanterPopup BanterPopup;
  public CombatSurrenderPopup SurrenderPopup;
  public CombatOutcomePopup OutcomePopup;
  public tk2dButton AutoPilotButton;
  public AudioClip ButtonSound;
  public InventoryCard DetailCard;
  public AudioClip VictorySound;
  public AudioClip DefeatSound;
  public AudioClip CardSelectSound;
  public tk2dSprite SkipAnimationsButton;
  public tk2dButton SurrenderButton;
  
  //--------------------
  // Protected Variables
  //--------------------
  protected ServiceCombatData _combatData;
  protected int _enemyID;
  protected int _currentTurn;
  protected int _lastTurn;
  protected TCombatPhase _currentPhase;
  protected int _currentPhaseIndex;
  /// <summary>
  /// _combatTimer advances the replay one step per tick, and _pollTimer requests battle results
  /// from the combat manager.
  /// </summary>
  protected LocalTimer _combatTimer;
  protected LocalTimer _pollTimer;
  protected Mission _currentMission;
  /// <summary>
  /// True from OnCardSelected until the next OnUpdateCombat, so autopilot does not play a second
  /// card while one is in flight.
  /// </summary>
  protected bool _playingCard;
  /// <summary>
  /// UID of the card whose detail is open; tapping that card again closes the detail.
  /// </summary>
  protected int _selectedDetailUID;
  protected bool _isAutoPilotOn;
  /// <summary>
  /// Set once an outcome is handled; both gesture handlers return early from then on.
  /// </summary>
  protected bool _gesturesLocked;
  protected bool _skipAnimations;
  /// <summary>
  /// Set on a confirmed surrender so the next update goes straight to the outcome and the back
  /// button navigates away.
  /// </summary>
  protected bool _wasForfeited;
  protected Vector3 _lastCardPlayPosition;
  
  //--------------------------
  // Accessor Properties
  //--------------------------
  protected ServiceCombatTurnData CurrentTurn {
    get {
      if (_combatData == null) {
        return new ServiceCombatTurnData();
      }
      
      if (_currentTurn-1 < _combatData.Turns.Count) {
        return _combatData.Turns[_currentTurn-1];
      }
      
      return new ServiceCombatTurnData();
    }
  }
  
  public bool IsPlayerTurn {
    get {
      // The attacker acts on odd turns and the defender on even turns; for a defending player,
      // turn 2 is the player's turn and turn 3 is not.
      return (PlayerIsAttacker && _currentTurn%2 != 0) || (!PlayerIsAttacker && _currentTurn%2 == 0);
    }
  }
  
  public bool IsEnemyTurn {
    get {
      return !IsPlayerTurn;
    }
  }
  
  public bool PlayerIsAttacker {
    get {
      // The player attacks when being host matches HostIsAttacker: host with a host attacker, or
      // guest with a host defender. Reads _combatData unguarded, so it needs combat data to be set
      // first.
      return PlayerIsHost == _combatData.HostIsAttacker;
    }
  }
  
  public bool PlayerIsHost {
    get {
      // Compares the host ID as a string with the authenticated user ID.
      return _combatData.HostID.ToString() == Managers.Authentication.UserID;
    }
  }
  
  public CombatArea ActiveArea {
    get {
      return IsPlayerTurn ? PlayerPanel : EnemyPanel;
    }
  }
  
  public CombatArea OpponentArea {
    get {
      return IsPlayerTurn ? EnemyPanel : PlayerPanel;
    }
  }
  
  public bool SkipAnimations {
    get {
      return _skipAnimations;
    }
  }

  public bool IsArena {
    get {
      return Managers.Combat.CombatType == TCombatType.Arena;
    }
  }

  /// <summary>
  /// True on the final recorded action; with 4 actions that is index 3 or higher.
  /// </summary>
  public bool AtLastAction {
    get {
      return _currentPhase == TCombatPhase.Action &&
             _currentPhaseIndex >= CurrentTurn.Actions.Count-1;
    }
  }

  /// <summary>
  /// The replay waits for a card when the turn has no recorded play yet and the active hand holds
  /// more than one card.
  /// </summary>
  private bool WaitingForPlay {
    get {
      return CurrentTurn.HasPlays == false && ActiveArea.HandCount > 1;
    }
  }
    
  //--------------------
  // Initialization
  //--------------------
  protected void Awake() {    
    // Each listener added here has a matching RemoveListener in OnDestroy; a new listener needs
    // both.
    Messenger<ServiceCombatData>.AddListener(MessengerEvents.COMBAT_STARTED, OnStartCombat);
    Messenger<ServiceCombatData>.AddListener(MessengerEvents.COMBAT_UPDATED, OnUpdateCombat);
    
    Messenger.AddListener(MessengerEvents.PLAYER_SETTING_UPDATED, OnPlayerSettingUpdated);
    Messenger.AddListener(MessengerEvents.COMBAT_BANTER_COMPLETE, OnBanterComplete);
    
    Messenger<int, Vector3>.AddListener(MessengerEvents.COMBAT_CARD_SELECTED, OnCardSelected);
    Messenger.AddListener(MessengerEvents.COMBAT_SURRENDER_REQUESTED, OnSurrenderRequested);
    Messenger.AddListener(MessengerEvents.COMBAT_SURRENDER_CONFIRMED, OnSurrenderConfirmed);
    Messenger.AddListener(MessengerEvents.COMBAT_SURRENDER_CANCELED, OnSurrenderCanceled);
    Messenger.AddListener(MessengerEvents.COMBAT_OUTCOME_CONFIRMED, OnOutcomeConfirmed);
    Messenger<string>.AddListener(MessengerEvents.COMBAT_ERROR, OnCombatError);
    Messenger.AddListener(MessengerEvents.COMBAT_ESCALATE_POLLING, OnPollingEscalationRequested);

    Messenger.AddListener(MessengerEvents.BACK_BUTTON_PRESSED, onBackButtonPressed);

    // Timers are created here, before Start asks the combat manager to begin, so they exist by the
    // time combat events are handled.
    SetupTimers();
    LoadBackground();
  }
  
  protected void Start() {
    SurrenderPopup.ClosePopup();
    BanterPopup.ClosePopup();
    OutcomePopup.ClosePopup();

    // Autopilot state comes from the saved player setting.
    _isAutoPilotOn = Managers.Player.AutoPilotSetting;
    RefreshAutoPilotState();

    if (Managers.Tutorial.InTutorial) {
      AutoPilotButton.gameObject.SetActive(false);
    }

    EnableSkipAnimations(false);

    // Non-mission combats get an empty Mission, so the banter check and mission ID reads still
    // have an object.
    _currentMission = Managers.Combat.CombatType == TCombatType.Mission
                      ? Managers.Player.CurrentMission : new Mission();

    // Called last, once popups, autopilot and _currentMission are set, since OnStartCombat reads
    // _currentMission.
    Managers.Combat.StartCombat();
  }
  
  protected void OnDestroy() {
    Messenger<ServiceCombatData>.RemoveListener(MessengerEvents.COMBAT_STARTED, OnStartCombat);
    Messenger<ServiceCombatData>.RemoveListener(MessengerEvents.COMBAT_UPDATED, OnUpdateCombat);
    Messenger.RemoveListener(MessengerEvents.PLAYER_SETTING_UPDATED, OnPlayerSettingUpdated);
    Messenger.RemoveListener(MessengerEvents.COMBAT_BANTER_COMPLETE, OnBanterComplete);
    
    Messenger<int, Vector3>.RemoveListener(MessengerEvents.COMBAT_CARD_SELECTED, OnCardSelected);
    Messenger.RemoveListener(MessengerEvents.COMBAT_SURRENDER_REQUESTED, OnSurrenderRequested);
    Messenger.RemoveListener(MessengerEvents.COMBAT_SURRENDER_CONFIRMED, OnSurrenderConfirmed);
    Messenger.RemoveListener(MessengerEvents.COMBAT_SURRENDER_CANCELED, OnSurrenderCanceled);
    Messenger.RemoveListener(MessengerEvents.COMBAT_OUTCOME_CONFIRMED, OnOutcomeConfirmed);
    Messenger<string>.RemoveListener(MessengerEvents.COMBAT_ERROR, OnCombatError);
    Messenger.RemoveListener(MessengerEvents.COMBAT_ESCALATE_POLLING, OnPollingEscalationRequested);
    Messenger.RemoveListener(MessengerEvents.BACK_BUTTON_PRESSED, onBackButtonPressed);
  }

  /// <summary>
  /// Finger gesture handlers are attached only while the component is enabled and detached in
  /// OnDisable.
  /// </summary>
  protected virtual void OnEnable() {
    FingerGestures.OnFingerDragBegin += this.FingerGestures_OnFingerDragBegin;
    FingerGestures.OnFingerTap += this.FingerGestures_OnFingerTap;
  }

  protected virtual void OnDisable() {
    FingerGestures.OnFingerDragBegin -= this.FingerGestures_OnFingerDragBegin;
    FingerGestures.OnFingerTap -= this.FingerGestures_OnFingerTap;
  }
   
  /// <summary>
  /// Resets the replay to turn 1, Begin phase, and fills both panels from the combat data.
  /// Commander slot -1 always holds the attacking commander and -2 the defending one, whichever
  /// side the player is on. The player's deck count comes from their own deck list and the enemy's
  /// from EnemySize.
  /// </summary>
  void InitCombat() {
    _currentTurn = 1;
    _currentPhase = TCombatPhase.Begin;
    _currentPhaseIndex = 0;
    
    RefreshTurnDisplay();
    
    if (PlayerIsAttacker) {
      PlayerPanel.SetDeckCount(_combatData.AttackDeck.Count);
      PlayerPanel.SetCommander(-1, _combatData.AttackCommanderID, "playerCommander");
      PlayerPanel.PlayerName = Managers.Player.PlayerName;
      PlayerPanel.IsArena = IsArena;
      
      EnemyPanel.SetDeckCount(_combatData.EnemySize);
      EnemyPanel.SetCommander(-2, _combatData.DefendCommanderID, "enemyCommander");
      // In missions the enemy is labelled with its commander's name, otherwise with EnemyName.
      EnemyPanel.PlayerName = Managers.Combat.CombatType == TCombatType.Mission ?
          EnemyPanel.CommanderName : _combatData.EnemyName;
      EnemyPanel.IsArena = IsArena;
    } else {
      PlayerPanel.SetDeckCount(_combatData.DefendDeck.Count);
      PlayerPanel.SetCommander(-2, _combatData.DefendCommanderID, "playerCommander");
      PlayerPanel.PlayerName = Managers.Player.PlayerName;
      PlayerPanel.IsArena = IsArena;
      
      EnemyPanel.SetDeckCount(_combatData.EnemySize);
      EnemyPanel.SetCommander(-1, _combatData.AttackCommanderID, "enemyCommander");
      EnemyPanel.PlayerName = _combatData.EnemyName;
      EnemyPanel.IsArena = IsArena;
    }
    
    // Arena shows the autopilot button even though Start hides it during the tutorial.
    if (IsArena) {
      AutoPilotButton.gameObject.SetActive(true);
    }
    
    if (IsArena) {
      Managers.Analytics.LogTimedEvent("doArena");
    } else {
      Managers.Analytics.LogTimedEvent("doMission", "mission_id".WithParamVal(_currentMission.ID));
    }
    Managers.Tutorial.SendEvent("inCombat", "1");
  }
  
  /// <summary>
  /// Picks the current mission's background, or a random one outside missions. The first instance
  /// goes under BackgroundAnchor1 and a clone under BackgroundAnchor2, both at z -10; only the
  /// clone is passed to EnsureQuality.
  /// </summary>
  void LoadBackground() {    
    Transform background;
    if (Managers.Combat.CombatType == TCombatType.Mission) {
      background = Managers.Effects.GetInstance(TEffect.CombatBG, Managers.Player.CurrentMission.CombatBG,
          TEffectQuality.Medium);
    } else {
      background = Managers.Effects.GetRandomInstance(TEffect.CombatBG, TEffectQuality.Medium);
    }
    
    if (background == null) {
      Debug.LogError("combat bg not found!");
      return;
    }
    
    background.parent = FieldPanel.BackgroundAnchor1;
    background.localPosition = new Vector3(0,0,-10);
    
    Transform currentBG = (Transform)Instantiate(background);
    Managers.Effects.EnsureQuality(currentBG, TEffectQuality.Medium);
    currentBG.parent = FieldPanel.BackgroundAnchor2;
    currentBG.localPosition = new Vector3(0,0,-10);
  }
  
  //--------------------
  // Timers
  //--------------------
  void SetupTimers() {
    // NotifyMethod holds method names as strings, so renaming OnCombatTimer or OnPollTimer stops
    // these timers from calling them.
    _combatTimer = gameObject.AddComponent<LocalTimer>();
    _combatTimer.Interval = COMBAT_TIMER_INVERVAL / Managers.Player.CombatSpeedSetting;
    _combatTimer.NotifyMethod = "OnCombatTimer";
    
    _pollTimer = gameObject.AddComponent<LocalTimer>();
    _pollTimer.Interval = LIVE_REFRESH_TIME;
    _pollTimer.NotifyMethod = "OnPollTimer";
  }
  
  //--------------------
  // Combat Steps
  //--------------------
  void DisplayBanter() {
    // The replay does not start while banter is showing; OnBanterComplete resumes it with the
    // stored data.
    BanterPopup.DisplayBanter(_currentMission.CommanderID, _currentMission.Banter);
  }
  
  void RefreshTurnDisplay() {
    TurnLabel.text = _currentTurn.ToString();
    // Highlights whichever panel owns the current turn.
    PlayerPanel.IsTurn = IsPlayerTurn;
    EnemyPanel.IsTurn = IsEnemyTurn;
  }
    
  /// <summary>
  /// The factory builds a handler for the action's SkillID bound to this controller; the active
  /// side's selection is cleared before the skill runs.
  /// </summary>
  void DoSkill(ServiceCombatActionData action) {
    Debug.Log("handle card skill: " + action);
    
    ICombatSkill skill = CardSkillFactory.Create(this, action.SkillID);
    
    ActiveArea.DeselectCards();
    skill.DoSkill(action);
  }
  
  /// <summary>
  /// Each status is ended through a handler chosen by its StatusFlag, on the card found by GetCard
  /// for its UID.
  /// </summary>
  void StopStatusEffects(List<ServiceCombatStatusData> statusEffects) {
    foreach (ServiceCombatStatusData status in statusEffects) {
      Debug.Log("handle card status effects: " + status);
      
      ICombatStatusEffect statusEffect = CombatStatusEffectFactory.Create(this, status.StatusFlag);
      statusEffect.StopEffect(GetCard(status.CardUID), status.StatusValue);
    }
  }
  
  //--------------------
  // Outcome
  //--------------------
  bool HandleOutcome() {
    Debug.Log("Checking HandleOutcome.");
    if (_combatData.HasOutcome) {
      StopTimers();
      
      DetailCard.Hide();
      
      PlayerPanel.HideHand();
      EnemyPanel.HideHand();
      
      PlayerPanel.CleanupTheDead();
      EnemyPanel.CleanupTheDead();
      
      _gesturesLocked = true;
      
      Managers.Audio.PlayDefaultMusic();

      Debug.Log("Outcome found, battle ending.");
      
      if (Managers.Combat.CombatType == TCombatType.Mission) {
        HandleOutcomeMission();
      } else if (Managers.Combat.CombatType == TCombatType.Hunting) {
        HandleOutcomeHunting();
      } else if (Managers.Combat.CombatType == TCombatType.Guild) {
        HandleOutcomeGuild();
      } else {
        HandleOutcomeGeneric();
      }
      
      return true;
    }
    
    return false;
  }
  
  void HandleOutcomeMission() {
    // Only the first reward entry is used; an empty reward stands in when there are none.
    ServiceRewardData rewards = _combatData.HasRewards ?
        _combatData.Rewards[0] : new ServiceRewardData();
    
    if (_combatData.IsWinner) {      
      // Completion is recorded before the victory popup is shown.
      AddMissionCompletion(rewards);
      
      // Play the victory audio
      Managers.Audio.PlaySound(VictorySound);
      
      // Show the victory UI
      OutcomePopup.ShowVictory(rewards, _currentMission);
      
      // Add the card rewards to your inventory
      if (rewards.Item.Key > 0) {
        Managers.Item.AddItem(rewards.Item.Key,
            rewards.Item.Value);
      }
      
      // Gamecenter update
      Social.ReportProgress("tyrant.achievement.missions", _currentMission.ID/41.0f*100, (bool success) => {
        Debug.Log("GameCenter progress " + success);
      });
      
      Managers.Tutorial.SendEvent("completedMission", _currentMission.ID.ToString(), "1");
      Managers.Analytics.EndTimedEvent("doMission", "status".WithParamVal("win").AndParam("mission_id", _currentMission.ID));
    } else {
      // Play the defeat audio
      Managers.Audio.PlaySound(DefeatSound);
      
      // Show the defeat UI
      OutcomePopup.ShowDefeat(rewards, _currentMission);
      
      Managers.Analytics.EndTimedEvent("doMission", "status".WithParamVal("loss").AndParam("mission_id", _currentMission.ID));
    }
  }
  
  void HandleOutcomeHunting() {
    ServiceRewardData rewards = _combatData.HasRewards ?
        _combatData.Rewards[0] : new ServiceRewardData();
    
    if (_combatData.IsWinner) {
      // Play the victory audio
      Managers.Audio.PlaySound(VictorySound);
      
      // Show the victory UI
      OutcomePopup.ShowVictory(rewards);
      
      // Add the card rewards to your inventory
      if (rewards.Item.Key > 0) {
        Managers.Item.AddItem(rewards.Item.Key,
            rewards.Item.Value);
      }
      
      // Gamecenter update
      Social.ReportProgress("tyrant.achievement.battlerating", Managers.Player.TrophyRating/1000.0f*100, (bool success) => {
        Debug.Log("GameCenter progress " + success);
      });
      
      Social.ReportProgress("tyrant.achievement.battles", Managers.Player.HuntingWins/10.0f*100, (bool success) => {
        Debug.Log("GameCenter progress " + success);
      });
    } else {
      // Play the defeat audio
      Managers.Audio.PlaySound(DefeatSound);
      
      // Show the defeat UI
      OutcomePopup.ShowDefeat(rewards);
    }
  }

  /// <summary>
  /// Also handles Arena and any other type not listed in HandleOutcome.
  /// </summary>
  void HandleOutcomeGeneric() {
    ServiceRewardData rewards = _combatData.HasRewards ?
        _combatData.Rewards[0] : new ServiceRewardData();
                                                           
    if (_combatData.IsWinner) {
      // Play the victory audio
      Managers.Audio.PlaySound(VictorySound);
      
      // Show the victory UI
      OutcomePopup.ShowVictory(rewards);
    } else {
      // Play the defeat audio
      Managers.Audio.PlaySound(DefeatSound);
      
      // Show the defeat UI
      OutcomePopup.ShowDefeat(rewards);
    }
  }
  
  /// <summary>
  /// Same flow as the generic outcome, kept separate for guild battles.
  /// </summary>
  void HandleOutcomeGuild() {
    ServiceRewardData rewards = _combatData.HasRewards ?
        _combatData.Rewards[0] : new ServiceRewardData();
                                                           
    if (_combatData.IsWinner) {
      // Play the victory audio
      Managers.Audio.PlaySound(VictorySound);
      
      // Show the victory UI
      OutcomePopup.ShowVictory(rewards);
    } else {
      // Play the defeat audio
      Managers.Audio.PlaySound(DefeatSound);
      
      // Show the defeat UI
      OutcomePopup.ShowDefeat(rewards);
    }
  }
  
  /// <summary>
  /// Finds the highest achieved star, starting from 1. Stars {2 achieved, 3 not} give 2, so
  /// secondary is 1 and meta is 0; 3 achieved would set both. If the next mission exists and is not
  /// yet completed, the player's location moves to its location.
  /// </summary>
  void AddMissionCompletion(ServiceRewardData rewards) {
    int missionId = Managers.Player.CurrentMission.ID;
    int highestStar = 1;
    
    foreach (ServiceStarData star in rewards.Stars) {
      if (star.Star > highestStar && star.Achieved) {
        highestStar = star.Star;
      }
    }
    
    int secondary = highestStar > 1 ? 1 : 0;
    int meta = highestStar > 2 ? 1 : 0;
    
    // Add the mission completion to the player model
    Managers.Player.AddMissionCompletion(missionId, secondary, meta, rewards.Item.Key > 0);
    
    Mission next = Managers.Mission.NextMission(missionId);
    
    if (next != null) {
      if (!Managers.Player.HasCompletedMission(next.ID)) {
        // Go to the next location
        Managers.Player.CurrentLocationID = next.LocationID;
      }
    }
  }
    
  //--------------------
  // Event Handling
  //--------------------
  void OnPollingEscalationRequested() {
    // Stays fast until the next DoTurnStart resets it.
    _pollTimer.Interval = LIVE_REFRESH_TIME_ESCALATED;
  }
  
  /// <summary>
  /// Both timers stop so the replay halts behind the error dialog; confirming it leaves the screen
  /// the same way an outcome does.
  /// </summary>
  void OnCombatError(string message) {
    StopTimers();
    Managers.ScreenMgr.Say("Error", message, OnCombatErrorConfirmed);
  }
  
  void OnCombatErrorConfirmed() {
    OnOutcomeConfirmed();
  }

  void OnPlayerSettingUpdated() {
    // Re-derives the step interval when the player's speed setting changes.
    _combatTimer.Interval = COMBAT_TIMER_INVERVAL / Managers.Player.CombatSpeedSetting;
  }
  
  /// <summary>
  /// Shows the play locally and pans to the card at once, then sends it to the combat manager along
  /// with the skip-animations flag. _playingCard stays true until fresh data arrives through
  /// OnUpdateCombat.
  /// </summary>
  public void OnCardSelected(int cardUID, Vector3 cardPosition) {
    _playingCard = true;
    
    DetailCard.Hide();
    ActiveArea.HideHand();
    ActiveArea.PlayCard(cardUID, GetCardID(cardUID), cardPosition);
    FieldPanel.PanTo(GetCard(cardUID));

    Debug.Log("Playing card="+cardUID+" skipAnimations="+_skipAnimations);
    Managers.Combat.PlayCard(cardUID, _skipAnimations);
  }
  
  public void OnSurrenderRequested() {
    SurrenderPopup.OpenPopup();
  }
  
  /// <summary>
  /// Timers stop first; the forfeit flag makes the next update go straight to HandleOutcome.
  /// </summary>
  public void OnSurrenderConfirmed() {
    StopTimers();
    Managers.Combat.ForfeitBattle();
    _wasForfeited = true;
  }
  
  public void OnSurrenderCanceled() {
  }
  
  /// <summary>
  /// Hunting and Arena both return to the hunting screen; unlisted types go home.
  /// </summary>
  public void OnOutcomeConfirmed() {
    switch (Managers.Combat.CombatType) {
    case TCombatType.Hunting:
    case TCombatType.Arena:
      Managers.ScreenMgr.NavigateTo(TScreen.Hunting);
      break;
    case TCombatType.Mission:
      Managers.ScreenMgr.NavigateTo(TScreen.Mission);
      break;
    case TCombatType.Guild:
      Managers.ScreenMgr.NavigateTo(TScreen.Guild);
      break;
    default:
      Managers.ScreenMgr.NavigateTo(TScreen.Home);
      break;
    }
  }
  
  void OnBanterComplete() {
    // Resumes the replay after banter with the data stored in OnStartCombat.
    OnUpdateCombat(_combatData);
  }
  
  void OnStartCombat(ServiceCombatData combatData) {
    Debug.Log("on start combat...");
    // Data is stored before InitCombat, which reads it through PlayerIsAttacker.
    _combatData = combatData;

    InitCombat();
    
    if (!string.IsNullOrEmpty(_currentMission.Banter)) {
      DisplayBanter();
    } else {
      OnUpdateCombat(_combatData);
    }
  }
  
  /// <summary>
  /// Replaces the whole data set but keeps the current turn and phase, so the replay carries on
  /// from where it paused. When a surrender or skip is active, an outcome ends things here.
  /// Otherwise the surrender button is hidden once there is an outcome or a tutorial, the dead are
  /// cleared, and the combat timer restarts stepping.
  /// </summary>
  void OnUpdateCombat(ServiceCombatData combatData) {
    _playingCard = false;
    _combatData = combatData;
    bool outcomeFirst = CurrentTurn.HasPlays == false && _combatData.HasOutcome;
    
    if (_wasForfeited || _skipAnimations) {
      Debug.Log("forfeited or skip animations");
      if (HandleOutcome()) {
        return;
      }
    }
    
    if (SurrenderButton) {
      if (_combatData.HasOutcome || Managers.Tutorial.InTutorial) {
        SurrenderButton.gameObject.SetActive(false);
      }
    }
    
    PlayerPanel.CleanupTheDead();
    EnemyPanel.CleanupTheDead();
    
    EnableSkipAnimations(true);
    
    _combatTimer.StartTimer();
  }
  
  /// <summary>
  /// Both timers stop first so each tick runs one step; phase handlers then restart the timer
  /// through continueStep or call OnNextStep directly.
  /// </summary>
  void OnNextStep() {
    StopTimers();
      
    PlayerPanel.DeselectCards();
    EnemyPanel.DeselectCards();
    
    // Empty phases are skipped before dispatch, so the handler below always has something to do or
    // is Play or End.
    SkipEmptyPhases();
    
    Debug.Log("Doing phase="+_currentPhase+" turn="+_currentTurn);
    switch (_currentPhase) {
    case TCombatPhase.Begin:
      // Runs the turn start here only when Begin has data; otherwise SkipEmptyPhases already ran
      // it, so it happens once per turn either way.
      DoTurnStart();
      DoPhaseBegin();
      break;
    case TCombatPhase.UpKeep:
      DoPhaseUpKeep();
      break;
    case TCombatPhase.Draw:
      DoPhaseDraw();
      break;
    case TCombatPhase.Play:
      DoPhasePlay();
      break;
    case TCombatPhase.Action:
      DoPhaseAction();
      break;
    case TCombatPhase.End:
      DoPhaseEnd();
      break;
    }
  }
  
  void continueStep() {
    _combatTimer.StartTimer();
  }
  
  /// <summary>
  /// Moves forward past phases with no recorded data, calling itself until a phase stays put. A
  /// turn with no begin data and no upkeep but with draws goes Begin, UpKeep, Draw and stops there.
  /// Play is never skipped and End never moves, so the recursion always ends.
  /// </summary>
  void SkipEmptyPhases() {
    TCombatPhase nextPhase = _currentPhase;
    
    switch (_currentPhase) {
    case TCombatPhase.Begin:
      if (!CurrentTurn.HasBeginData) {
        DoTurnStart();
        nextPhase = TCombatPhase.UpKeep;
      }
      break;
    case TCombatPhase.UpKeep:
      if (!CurrentTurn.HasUpkeep) {
        nextPhase = TCombatPhase.Draw;
      }
      break;
    case TCombatPhase.Draw:
      if (!CurrentTurn.HasDraws) {
        nextPhase = TCombatPhase.Play;
      }
      break;
    case TCombatPhase.Play:
      // Not skipping due to player input
      break;
    case TCombatPhase.Action:
      if (!CurrentTurn.HasActions) {
        nextPhase = TCombatPhase.End;
      }
      break;
    case TCombatPhase.End:
      // return to begining
      break;
    }
    
    if (_currentPhase != nextPhase) {
      Debug.Log("Skipping phase="+_currentPhase+" turn="+_currentTurn);
      _currentPhase = nextPhase;
      SkipEmptyPhases();
    }
  }
  
  /// <summary>
  /// Clears dead cards, updates the turn display, decrements the active side's cards, hides both
  /// hands and resets polling to the normal interval.
  /// </summary>
  void DoTurnStart() {
    PlayerPanel.CleanupTheDead();
    EnemyPanel.CleanupTheDead();
    
    RefreshTurnDisplay();
    ActiveArea.DecrementCards();
    ActiveArea.DeselectCards();
    
    PlayerPanel.HideHand();
    EnemyPanel.HideHand();
    
    _pollTimer.Interval = LIVE_REFRESH_TIME;
  }

  void DoPhaseBegin() {
    // Moves to UpKeep before ending begin-of-turn status effects, so the next tick runs upkeep.
    _currentPhase = TCombatPhase.UpKeep;
    _currentPhaseIndex = 0;
    
    StopStatusEffects(CurrentTurn.BeginData);
    
    continueStep();
  }
  
  /// <summary>
  /// Runs one upkeep skill per tick. With 2 entries, index 0 and 1 run on two ticks, and the third
  /// tick switches to Draw. The index is not reset here; Draw does not use it and Play resets it
  /// before Action.
  /// </summary>
  void DoPhaseUpKeep() {
    if (_currentPhaseIndex < CurrentTurn.Upkeep.Count) {
      DoSkill(CurrentTurn.Upkeep[_currentPhaseIndex]);
      _currentPhaseIndex++;
    } else {
      _currentPhase = TCombatPhase.Draw;
    }
    
    continueStep();
  }
  
  /// <summary>
  /// Every draw of the turn is applied in a single tick.
  /// </summary>
  void DoPhaseDraw() {
    PlayerPanel.CleanupTheDead();
    EnemyPanel.CleanupTheDead();
    
    foreach (ServiceCombatDrawData cardData in CurrentTurn.Draws) {
      ActiveArea.DrawCard(cardData.CardUID, GetCardID(cardData.CardUID));
    }
    
    _currentPhase = TCombatPhase.Play;
    
    continueStep();
  }
  
  /// <summary>
  /// When a play is awaited, autopilot picks a random card for the player and returns; otherwise
  /// the hand is shown, skip mode is turned off and, in arena, polling starts. With no recorded
  /// play nothing restarts the combat timer, so stepping waits for OnUpdateCombat. Once a play
  /// exists, it is replayed and the phase moves to Action, or to End when there are no actions.
  /// </summary>
  void DoPhasePlay() {
    if (WaitingForPlay) {
      if (ActiveArea == PlayerPanel && _isAutoPilotOn == true) {
        if (_playingCard == false) {
          PlayerPanel.PlayRandomFromHand();
          return;
        }
      } else {
        ActiveArea.DisplayHand();
        if (SkipAnimations == true) {
          ResetSkipAnimations();
        }
        EnableSkipAnimations(false);
        if (IsArena) {
          _pollTimer.StartTimer(); // we display the hand - enable polling!
        }
      }
    }
    if (!WaitingForPlay || CurrentTurn.HasPlays == true) {
      if (!Managers.Tutorial.HasMessagePending) {
        ActiveArea.HideHand();
        
        foreach (ServiceCombatPlayData cardData in CurrentTurn.Plays) {
          ActiveArea.PlayCard(cardData.CardUID, GetCardID(cardData.CardUID));
          FieldPanel.PanTo(GetCard(cardData.CardUID));
        }
      }
      
      // While a tutorial message is pending the phase stays Play and is retried on the next tick;
      // the recorded cards are replayed only once it clears.
      if (Managers.Tutorial.HasMessagePending) {
        _currentPhase = TCombatPhase.Play;
        _combatTimer.StartTimer();
      } else if (!CurrentTurn.HasActions) {
        _currentPhase = TCombatPhase.End;
        OnNextStep();
      } else {
        _currentPhase = TCombatPhase.Action;
        _currentPhaseIndex = 0;
        OnNextStep();
      }
    }
  }
  
  /// <summary>
  /// One action per tick; after the last one the turn goes to End at once.
  /// </summary>
  void DoPhaseAction() {
    if (_currentPhaseIndex < CurrentTurn.Actions.Count) {
      DoSkill(CurrentTurn.Actions[_currentPhaseIndex]);
      _currentPhaseIndex++;
      
      continueStep();
    } else {
      _currentPhase = TCombatPhase.End;
      OnNextStep();
    }
  }
  
  /// <summary>
  /// Ends end-of-turn status effects, hides hands and advances to the next turn's Begin. Past the
  /// last recorded turn (turn 11 of 10) an outcome stops the timer; without one the timer keeps
  /// ticking and CurrentTurn returns empty turns until new data arrives.
  /// </summary>
  void DoPhaseEnd() {
    Debug.Log("phase end...turn:"+_currentTurn);
    StopStatusEffects(CurrentTurn.EndData);
    
    PlayerPanel.HideHand();
    EnemyPanel.HideHand();
    
    _currentPhase = TCombatPhase.Begin;
    
    _lastTurn = _currentTurn;
    _currentTurn++;
    _currentPhaseIndex = 0;
    
    if (_currentTurn > _combatData.Turns.Count) {
      if (HandleOutcome()) {
        Debug.Log("Current turn is the last turn="+_currentTurn+" max is "+_combatData.Turns.Count);
        _combatTimer.StopTimer();
      } else {
        _combatTimer.StartTimer();
      }
    } else {
      _combatTimer.StartTimer();
    }
  }
    
  /// <summary>
  /// Flips the saved setting and mirrors it locally; if a play is awaited right now, autopilot
  /// plays at once instead of waiting for the next tick.
  /// </summary>
  public void AutoPilotTapped() {
    Managers.Audio.PlaySound(ButtonSound);
    
    Managers.Player.AutoPilotSetting = !Managers.Player.AutoPilotSetting;
    _isAutoPilotOn = Managers.Player.AutoPilotSetting;
    
    RefreshAutoPilotState();
    
    if (WaitingForPlay && _isAutoPilotOn == true && _playingCard == false) {
      PlayerPanel.PlayRandomFromHand();
    }

    Managers.ScreenMgr.Notify("Autoplay " + (Managers.Player.AutoPilotSetting ? "Enabled" : "Disabled"));
  }
  
  /// <summary>
  /// Clears the button's state sprite names before swapping its sprite for the on or off image.
  /// </summary>
  void RefreshAutoPilotState() {
    string spriteName = "button_auto_square_" + (Managers.Player.AutoPilotSetting ? "on" : "off");
    AutoPilotButton.buttonDownSprite = string.Empty;
    AutoPilotButton.buttonUpSprite = string.Empty;
    AutoPilotButton.buttonPressedSprite = string.Empty;
    AutoPilotButton.UpdateSpriteIds();
    
    tk2dSprite buttonSprite = AutoPilotButton.GetComponent<tk2dSprite>();
    Managers.Sprite.SwapSprite(buttonSprite, TSprite.UI, spriteName);
  }

  /// <summary>
  /// A 0.001 second interval makes the remaining steps run almost back to back. HandleOutcome is
  /// tried at once; without an outcome, OnUpdateCombat tries again because the flag is set.
  /// DoPhasePlay turns skip mode off when the hand is next shown.
  /// </summary>
  public void SkipAnimationsTapped() {
    Debug.Log("Skip animations tapped.");
    Managers.Audio.PlaySound(ButtonSound);
    
    _skipAnimations = true;
    
    _combatTimer.Interval = 0.001f;
    
    PlayerPanel.setSkipAnimations(true);
    EnemyPanel.setSkipAnimations(true);
    
    EnableSkipAnimations(false);
    HandleOutcome();
  }
  
  /// <summary>
  /// Puts back the speed-scaled interval and normal panel animations.
  /// </summary>
  void ResetSkipAnimations() {
    Debug.Log("Resetting Skip Animations");
    _skipAnimations = false;
    
    _combatTimer.Interval = COMBAT_TIMER_INVERVAL / Managers.Player.CombatSpeedSetting;
    
    PlayerPanel.setSkipAnimations(false);
    EnemyPanel.setSkipAnimations(false);
  }

  /// <summary>
  /// The tutorial always keeps the skip button hidden.
  /// </summary>
  void EnableSkipAnimations(bool enabled) {
    if (Managers.Tutorial.InTutorial) {
      enabled = false;
    }
    
    SkipAnimationsButton.gameObject.SetActive(enabled);
  }
  
  /// <summary>
  /// Goes through the messenger, whose listener opens the surrender popup.
  /// </summary>
  public void SurrenderTapped() {
    Managers.Audio.PlaySound(ButtonSound);
    
    Messenger.Broadcast(MessengerEvents.COMBAT_SURRENDER_REQUESTED);
  }
  
  //--------------------
  // Public Methods
  //--------------------
  public void StartTimers() {
    _combatTimer.Interval = COMBAT_TIMER_INVERVAL;
    _combatTimer.StartTimer();
    _pollTimer.Interval = LIVE_REFRESH_TIME;
    _pollTimer.StartTimer();
  }
  
  public void StopTimers() {
    _combatTimer.StopTimer();
    _pollTimer.StopTimer();
  }
  
  void OnCombatTimer() {
    OnNextStep();
  }
  
  void OnPollTimer() {
    // Fires once per start: it stops itself before fetching, and DoPhasePlay restarts it.
    _pollTimer.StopTimer();
    Managers.Combat.GetBattleResults();
  }
  
  /// <summary>
  /// Looks in the player panel first and falls back to the enemy panel.
  /// </summary>
  public CombatCard GetCard(int cardUID) {
    return PlayerPanel.GetCard(cardUID) ??
        EnemyPanel.GetCard(cardUID);
  }
  
  /// <summary>
  /// Any UID not held by the player panel, including unknown ones, maps to the enemy panel.
  /// </summary>
  public CombatArea GetOwnerArea(int cardUID) {
    if (PlayerPanel.HasCard(cardUID)) {
      return PlayerPanel;
    }
    
    return EnemyPanel;
  }
  
  public void ResurrectCard(int cardUID) {
  }
  
  /// <summary>
  /// Searches the card map, then the attack deck, then the defend deck; the first match wins.
  /// Returns 0 when there is no data or no match.
  /// </summary>
  int GetCardID(int cardUID) {
    if (_combatData == null) {
      return 0;
    }
    
    // Check the card map
    foreach (ServiceCombatCardMapData cardData in _combatData.CardMap) {
      if (cardData.CardUID == cardUID) {
        return cardData.CardID;
      }
    }
    
    // check the decks
    foreach (ServiceCombatCardMapData cardData in _combatData.AttackDeck) {
      if (cardData.CardUID == cardUID) {
        return cardData.CardID;
      }
    }
    
    foreach (ServiceCombatCardMapData cardData in _combatData.DefendDeck) {
      if (cardData.CardUID == cardUID) {
        return cardData.CardID;
      }
    }
    
    return 0;
  }

  /// <summary>
  /// In the tutorial it sets the tutorial setting to -1 and quits the application; after a forfeit
  /// it leaves the screen; otherwise it asks to surrender.
  /// </summary>
  public void onBackButtonPressed() {
    if (Managers.Tutorial.InTutorial) {
      Managers.Player.TutorialSetting = -1;
      Application.Quit();
    } else if (_wasForfeited) {
      OnOutcomeConfirmed();
    } else {
      SurrenderTapped();
    }
  }

  /// <summary>
  /// Any drag closes the detail card unless gestures are locked.
  /// </summary>
  protected void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos) {
    if (_gesturesLocked) {
      return;
    }
    
    DetailCard.Hide();
  }

  /// <summary>
  /// Ignored once gestures are locked or while a popup is open. Only cards at z 0 or nearer
  /// respond; tapping the open card again closes it, and any other card opens its detail.
  /// </summary>
  protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos) {
    if (_gesturesLocked || Managers.ScreenMgr.IsPopupOpen) {
      return;
    }

    DetailCard.Hide();

    UICard card = ScreenUtil.PickCard(null, fingerPos, true, true);
    
    if (card != null) {
      if (card.transform.position.z <= 0) {
        Managers.Audio.PlaySound(CardSelectSound);
        
        if (card.UniqueID == _selectedDetailUID) {
          _selectedDetailUID = UID_NOT_SET;
          DetailCard.Hide();
        } else {
          OpenDetailCard(card);
        }
      }
    }
  }
  
  /// <summary>
  /// Height is the frame's untrimmed extents times 2 times the detail card's scale. The detail goes
  /// above the tapped card and is shifted down if its top passes the screen: with a screen height
  /// of 960, a card at y 800 and a height of 300, detailY is 1100, so the offset is -140 and it
  /// lands at y 660.
  /// </summary>
  void OpenDetailCard(UICard card) {
    float cardHeight = DetailCard.FrameSlot.GetUntrimmedBounds().extents.y
        * 2 * DetailCard.transform.localScale.y;
    float detailY = card.transform.position.y + cardHeight;
    float newPosY = detailY > Managers.ScreenMgr.ScreenHeight ? Managers.ScreenMgr.ScreenHeight - detailY : 0.0f;
    
    DetailCard.transform.position =
        new Vector3(card.transform.position.x, card.transform.position.y + newPosY, -1100.0f).ToWholeVector();

    // Combat status is loaded only for combat cards, before the card itself.
    if (card is CombatCard) {
      DetailCard.LoadCombatStatus((CombatCard)card);
    }
    
    DetailCard.LoadCard(DETAIL_CARD_UID, card.CardID);
    DetailCard.Show();
    DetailCard.OpenDetail();
    
    // Recorded so a second tap on the same card closes the detail.
    _selectedDetailUID = card.UniqueID;
  }
}
