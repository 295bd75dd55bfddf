/*
 * Drives the reset screen: it shuts all managers down, starts them again when shutdown finishes,
 * and once they report ready sends the player to a resumed battle, the mission screen or home.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Reset/Reset Controller")]
public class ResetController : MonoBehaviour
{
    #region View Events

    void Awake()
    {
        Debug.Log("reset controller awake");
        // Listeners are added in Awake, before Start begins the shutdown, so neither message is
        // missed.
        Messenger.AddListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
        Messenger.AddListener("MANAGERS_SHUTDOWN", OnManagersShutdown);
    }

    void Start()
    {
        StartCoroutine(Managers.ShutdownManagers());
    }

    void Update()
    {
        
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
        Messenger.RemoveListener("MANAGERS_SHUTDOWN", OnManagersShutdown);
    }

    #endregion


    #region Private Methods

    private void OnManagersShutdown()
    {
        // Shutdown and startup are chained through messages: the shutdown message starts startup,
        // and the ready message does the routing.
        StartCoroutine(Managers.StartupManagers());
    }

    private void OnManagersBecameReady()
    {
        // resume battles are resumed
        if (Managers.Initialization.LastResponse.battleToResume)
        {
            // A battle to resume wins over every other destination.
            Managers.Combat.CombatType = TCombatType.Resume;
            Managers.ScreenMgr.NavigateTo(TScreen.Battle, false, string.Empty);
        }
        // if the player has not completed any mission yet, send him to the mission screen
        else if (Managers.Player.MaxMissionCompleted == 0)
        {
            // A MaxMissionCompleted of 0 sends a new player to missions instead of home.
            Managers.ScreenMgr.NavigateTo(TScreen.Mission, false, string.Empty);
        }
        // otherwise, send him to the home screen
        else
        {
            Managers.ScreenMgr.NavigateTo(TScreen.Home, false, string.Empty);
        }
    }

    #endregion
}
