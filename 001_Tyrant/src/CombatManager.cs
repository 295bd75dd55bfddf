using UnityEngine;

/// <summary>
/// manages all interaction with combat data
/// </summary>
[AddComponentMenu("Tyrant/Managers/Combat Manager")]
public class CombatManager : GameManager
{
    /// <summary>
    /// indicates the type of combat currently in progress
    /// </summary>
    public TCombatType CombatType;

    /// <summary>
    /// gets or sets the data for the last combat started
    /// </summary>
    public ServiceCombatData LastCombatData { get; set; }

    /// <summary>
    /// gets or sets the data for the last matchmaking attempt
    /// </summary>
    public ServiceMatchmakingData LastMatchmakingData { get; set; }

    /// <summary>
    /// the ID of the host player in combat
    /// </summary>
    public int HostID;

    /// <summary>
    /// the battle ID of the current combat
    /// </summary>
    public long BattleID;

    /// <summary>
    /// the target user ID to hunt
    /// </summary>
	public string targetID;

    /// <summary>
    /// a timestamp of the last hunt stop time
    /// </summary>
	public string timestamp;

    /// <summary>
    /// handles any startup tasks for the manager
    /// </summary>
    public override void Startup()
    {        
        _status = TManagerStatus.Started;		
	}

	/// <summary>
    /// handles any cleanup tasks for the manager
    /// </summary>
    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;		
	}
    
    /// <summary>
    /// starts combat of the proper type
    /// </summary>
    public void StartCombat()
    {
        // Arena and Resume both fetch the state of an existing battle, so HostID and BattleID must
        // already be set. Other combat types start nothing here.
        switch (CombatType)
        {
            case TCombatType.Arena:
                StartCoroutine(_service.GetBattleResults(HostID, BattleID, OnCombatStarted));
                break;
            case TCombatType.Hunting:
                StartHunting();
                break;
            case TCombatType.Mission:
                StartMission();
                break;
            case TCombatType.Resume:
                StartCoroutine(_service.GetBattleResults(HostID, BattleID, OnCombatStarted));
                break;
        }
    }

    /// <summary>
    /// Broadcasts the battle without storing it in LastCombatData.
    /// </summary>
    void OnCombatStarted(GetBattleResultsResponse response)
    {
        if (!response.Response.Result)
        {
            Messenger<string>.Broadcast("COMBAT_ERROR", response.Response.ResultMessage);
            return;
        }

        Messenger<ServiceCombatData>.Broadcast("COMBAT_STARTED", response.BattleData);
    }

    /// <summary>
    /// starts a mission battle
    /// </summary>
	public void StartMission()
    {
        int missionID = Managers.Player.CurrentMission.ID;
        Managers.Logging.Log(TTier.Manager, TChannel.Combat, TVerbosity.Normal, "start mission: " + missionID);
        StartCoroutine(_service.StartMission(missionID, OnBattleStarted));
	}

    /// <summary>
    /// starts a hunt battle
    /// </summary>
    public void StartHunting()
    {
        // An empty timestamp starts a plain hunt. Any other value starts a revenge battle against
        // targetID from that timestamp.
        if (timestamp == string.Empty)
        {
            StartCoroutine(_service.StartHunting(targetID, OnBattleStarted));
        }
        else
        {
            StartCoroutine(_service.StartRevenge(targetID, timestamp, OnBattleStarted));
        }
    }

	/// <summary>
	/// Shared by missions, hunts and revenge. A successful call with no match found is reported as
	/// COMBAT_ERROR, carrying the server's message.
	/// </summary>
	void OnBattleStarted(StartBattleResponse response)
	{
        UnityEngine.Debug.Log("mission started: " + response.Response.Result + ", " + response.Response.AllWarnings);
        if (response.Response.Result && response.MatchFound)
        {
            // Host and battle IDs are kept for every later call on this battle: card plays,
            // results and forfeits.
            HostID = response.BattleData.HostID;
            BattleID = response.BattleData.BattleID;
            LastCombatData = response.BattleData;

            if (response.HasUserData)
            {
                Managers.Player.UpdateUserData(response.UserData);
            }

            // Broadcast last so listeners see the updated player data.
            Messenger<ServiceCombatData>.Broadcast("COMBAT_STARTED", response.BattleData);
        }
        else
        {
            Messenger<string>.Broadcast("COMBAT_ERROR", response.Response.ResultMessage);
        }
    }

    /// <summary>
    /// plays one card during combat
    /// </summary>
    public void PlayCard(int cardUID, bool skipAnimations)
    {
        UnityEngine.Debug.Log("play card: " + cardUID);
        // Uses the IDs from the last battle start or arena match.
        StartCoroutine(_service.PlayCard(HostID, BattleID, cardUID, skipAnimations, OnCardPlayed));
	}

    void OnCardPlayed(PlayCardResponse response)
    {
        if (response.Response.Result)
        {
            if (response.HasUserData)
            {
                Managers.Player.UpdateUserData(response.UserData);
            }

            // Player data and card inventory are updated before COMBAT_UPDATED is broadcast, so
            // listeners read the new state.
            if (response.Cards != null)
            {
                Managers.Deck.UpdateInventory(response.Cards);
            }
        }
        else
        {
            Messenger<string>.Broadcast("COMBAT_ERROR", response.Response.ResultMessage);
            return;
        }

        // Reached only on success, where the stored battle data is replaced by the server's.
        LastCombatData = response.BattleData;
        Messenger<ServiceCombatData>.Broadcast("COMBAT_UPDATED", response.BattleData);
    }

    /// <summary>
    /// gets the battle results after a battle has ended
    /// </summary>
    public void GetBattleResults()
    {
        StartCoroutine(_service.GetBattleResults(HostID, BattleID, OnBattleResultsReceived));
    }

    void OnBattleResultsReceived(GetBattleResultsResponse response)
    {
        if (response.Response.Result)
        {
            if (response.HasUserData)
            {
                Managers.Player.UpdateUserData(response.UserData);
            }
        }
        else
        {
            Messenger<string>.Broadcast("COMBAT_ERROR", response.Response.ResultMessage);
            return;
        }
                        
        // Unlike card plays and forfeits, the results do not replace LastCombatData.
        Messenger<ServiceCombatData>.Broadcast("COMBAT_UPDATED", response.BattleData);
    }

    /// <summary>
    /// starts an arena battle
    /// </summary>
    public void StartArena()
    {
        StartCoroutine(_service.StartArena(OnArenaStarted));        
    }

    void OnArenaStarted(StartArenaResponse response)
    {
        // State only changes when a match is found. ARENA_STARTED is broadcast either way, so
        // listeners must check the result and MatchFound themselves.
        if (response.Response.Result && response.MatchmakingData.MatchFound)
        {
            CombatType = TCombatType.Arena;
            HostID = response.BattleData.HostID;
            BattleID = response.BattleData.BattleID;
            LastCombatData = response.BattleData;
            LastMatchmakingData = response.MatchmakingData;
        }

        Messenger<StartArenaResponse>.Broadcast("ARENA_STARTED", response);
    }

    /// <summary>
    /// updates the arena battle queue
    /// </summary>
    public void UpdateArena()
    {
        StartCoroutine(_service.UpdateArena(OnArenaUpdated));
    }

    void OnArenaUpdated(UpdateArenaResponse response)
    {
        // Runs before the result check, so it logs on every update, whether matched or not.
        Managers.Logging.Log(TTier.Manager, TChannel.Arena, TVerbosity.Important, "match found. host = " + response.BattleData.HostID + ", enemy = " + response.MatchmakingData.UserID + ", host is attacker = " + response.BattleData.HostIsAttacker);
        if (response.Response.Result && response.MatchmakingData.MatchFound)
        {
            CombatType = TCombatType.Arena;
            HostID = response.BattleData.HostID;
            BattleID = response.BattleData.BattleID;
            LastCombatData = response.BattleData;
            LastMatchmakingData = response.MatchmakingData;
        }

        // Broadcast on every response, as in OnArenaStarted.
        Messenger<UpdateArenaResponse>.Broadcast("ARENA_UPDATED", response);
    }

    /// <summary>
    /// cancels arena matchmaking
    /// </summary>
    public void CancelArena()
    {
        StartCoroutine(_service.CancelArena(OnArenaCanceled));
    }

    void OnArenaCanceled(CancelArenaResponse response)
    {
        // Broadcast whatever the result, and no local state is cleared.
        Messenger<CancelArenaResponse>.Broadcast("ARENA_CANCELED", response);
    }

    /// <summary>
    /// forfeits the current battle
    /// </summary>
    public void ForfeitBattle()
    {
        StartCoroutine(_service.ForfeitBattle(HostID, BattleID, OnBattleForfeited));
    }

    void OnBattleForfeited(ForfeitBattleResponse response)
    {
        if (response.Response.Result)
        {
            if (response.HasUserData)
            {
                Managers.Player.UpdateUserData(response.UserData);
            }
        }
        else
        {
            Messenger<string>.Broadcast("COMBAT_ERROR", response.Response.ResultMessage);
            return;
        }

        LastCombatData = response.BattleData;
        Messenger<ServiceCombatData>.Broadcast("COMBAT_UPDATED", response.BattleData);        
    }

    /// <summary>
    /// sets the player's name
    /// </summary>
    public void SetPlayerName(string name)
    {
        StartCoroutine(_service.SetPlayerName(name, OnPlayerNameSet));
    }

    void OnPlayerNameSet(SetPlayerNameResponse response)
    {
        if (response.Response.Result)
        {
            // Player data is updated before the success message so listeners see the new user
            // data.
            Managers.Player.UpdateUserData(response.UserData);
            Messenger.Broadcast("SET_PLAYER_NAME_SUCCESS");
        }
        else
        {
            Messenger<string>.Broadcast("SET_PLAYER_NAME_FAILED", response.Response.ResultMessage);
        }
    }

    /// <summary>
    /// gets arena data from server
    /// </summary>
    public void GetArenaData()
    {
        StartCoroutine(_service.GetArenaData(OnArenaDataRetrieved));        
    }

    void OnArenaDataRetrieved(GetArenaDataResponse response)
    {
        // A failed request is ignored and nothing is broadcast.
        if (response.Response.Result)
        {
            Managers.Player.UpdateUserData(response.UserData);
            Managers.Player.UpdateArenaBattleInfo(response.ArenaBattleInfo);
        }
    }
}
