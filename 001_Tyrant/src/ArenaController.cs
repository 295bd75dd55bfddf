/*
 * Drives arena matchmaking from the arena screen. BattleTapped asks the combat manager to start a
 * match. If the start response has no match, a LocalTimer calls OnPollTimer after
 * MATCHMAKING_REFRESH_INTERVAL seconds. OnPollTimer stops the timer and requests an update, and
 * each update without a match restarts the timer while _matchMakingActive is set. A found match in
 * either response moves to the battle screen. A cancel response clears the flag, stops the timer
 * and closes the matchmaking popup.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Arena/Arena Controller")]
public class ArenaController : MonoBehaviour {
    public AudioClip                    ButtonTappedSound;
    public MatchmakingPopup             MatchmakingDisplay;
    public PlayerNamePopup              SelectPlayerName;

    /// <summary>
    /// Seconds between matchmaking status polls.
    /// </summary>
    protected const float               MATCHMAKING_REFRESH_INTERVAL = 2.0f;
    protected LocalTimer                _pollTimer;

    /// <summary>
    /// Set by BattleTapped and cleared on cancel, so an update arriving after cancellation does not
    /// restart polling.
    /// </summary>
    protected bool                      _matchMakingActive;
    
//  virtual
    
    private void Awake() {
        Messenger<StartArenaResponse>.AddListener("ARENA_STARTED", OnArenaStarted);
        Messenger<UpdateArenaResponse>.AddListener("ARENA_UPDATED", OnArenaUpdated);
        Messenger<CancelArenaResponse>.AddListener("ARENA_CANCELED", OnArenaCanceled);
        Messenger.AddListener("PLAYER_DATA_UPDATED", OnPlayerDataRefreshed);

        // The timer is added at runtime and calls OnPollTimer by name when it fires.
        _pollTimer = gameObject.AddComponent<LocalTimer>();
        _pollTimer.Interval = MATCHMAKING_REFRESH_INTERVAL;
        _pollTimer.NotifyMethod = "OnPollTimer";
    }


    private void Start() {
        Managers.Combat.GetArenaData();

        // check if we should prompt for player name
        if(Managers.Player.NameChanges == 1) {
            SelectPlayerName.OpenPopup();
        }
        Managers.Tutorial.SendEvent("inCombat", "0");
        Managers.Tutorial.SendEvent("numArenaBattles", Managers.Player.ArenaBattles.ToString());
    }


    private void OnDestroy() {
        Messenger<StartArenaResponse>.RemoveListener("ARENA_STARTED", OnArenaStarted);
        Messenger<UpdateArenaResponse>.RemoveListener("ARENA_UPDATED", OnArenaUpdated);
        Messenger<CancelArenaResponse>.RemoveListener("ARENA_CANCELED", OnArenaCanceled);
        Messenger.RemoveListener("PLAYER_DATA_UPDATED", OnPlayerDataRefreshed);
    }
    
//  custom
    private void OnPlayerDataRefreshed() {
        Managers.Tutorial.SendEvent("numArenaBattles", Managers.Player.ArenaBattles.ToString());
    }


    public void BattleTapped() {
        Managers.Audio.PlaySound(ButtonTappedSound);
        _matchMakingActive = true;
        Managers.Combat.StartArena();
    }
    
    
    private void OnArenaStarted(StartArenaResponse response) {
        if(response.Response.Result && response.MatchmakingData.MatchFound) {
            Managers.ScreenMgr.NavigateTo(TScreen.Battle, false);
        } else {
            // A failed start and a start without a match both begin polling and show the
            // matchmaking popup.
            _pollTimer.StartTimer();
            MatchmakingDisplay.OpenPopup();
        }
    }
    
    
    private void OnArenaUpdated(UpdateArenaResponse response) {
        if(response.Response.Result && response.MatchmakingData.MatchFound) {
            Managers.ScreenMgr.NavigateTo(TScreen.Battle, false);
        } else if(_matchMakingActive) {
            _pollTimer.StartTimer();
        }
    }
    
    
    private void OnArenaCanceled(CancelArenaResponse response) {
        _matchMakingActive = false;
        _pollTimer.StopTimer();
        MatchmakingDisplay.ClosePopup();
    }


    private void OnPollTimer() {
        // The timer is stopped before each request, and only OnArenaUpdated restarts it, so one
        // update is requested per response.
        _pollTimer.StopTimer();
        Managers.Combat.UpdateArena();
    }
}
