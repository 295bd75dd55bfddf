/*
 * Bootloader that waits for the managers' ready message, keeps the managers across scene loads and
 * then chooses the first screen.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Bootloader/Startup")]
public class Startup : MonoBehaviour
{
    public Managers GlobalManagers;

    // Use this for initialization
    void Awake()
    {
        // This is paired with the removal in OnDestroy, so a destroyed Startup stops receiving
        // ready messages.
        Messenger.AddListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
    }

    void Start()
    {

    }

    void OnDestroy()
    {
        Messenger.RemoveListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
    }

    void OnManagersBecameReady()
    {
        DontDestroyOnLoad( GlobalManagers.gameObject );

        // A battle to resume comes first; otherwise a player with no completed mission goes to the
        // mission screen, and everyone else goes to home.
        if ( Managers.Initialization.LastResponse.battleToResume )
        {
            Managers.Combat.CombatType = TCombatType.Resume;
            Managers.ScreenMgr.NavigateTo(TScreen.Battle, false, string.Empty);
        }
        else if ( Managers.Player.MaxMissionCompleted == 0 )
        {
            Managers.ScreenMgr.NavigateTo(TScreen.Mission, false, string.Empty);
        }
        else
        {
            Managers.ScreenMgr.NavigateTo(TScreen.Home, false, string.Empty);
        }
    }

    void OnAuthCB(bool result)
    {
        Debug.Log("GPG Got Login Response: " + result + " - ID " + Social.localUser.id);
        PlayerPrefs.SetInt("GPGStartup", 2);
    }
}
