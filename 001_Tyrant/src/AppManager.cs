/*
 * Holds the app's server settings and its review-prompt settings, and picks the server URL from
 * the staging and dev flags. Once the messenger reports that all managers are ready, it shows the
 * rate-game prompt and logs an app-start event with the load time.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Tyrant/Managers/App Manager")]
public class AppManager : GameManager {
    public const int CLIENT_VERSION = 13; // increment when content is app store reviced

    // SERVERS
    public bool StagingMode = false;
    public bool ResetButtonActive = false;

    public bool DevMode = true;
    public string DevUrl = "http://mobile-dev.cardgame.example/";
    public string LiveUrl = "http://mobile.cardgame.example/";
    public string StagingUrl = "http://mobile-staging.cardgame.example/";

    public int reviewLaunchCount = 3;
    public int reviewHoursBetweenPrompts = 48;
    public string reviewTitle = "Do you like this game?";
    public string reviewMessage = "Please review the game if you do!";	
    
    /// <summary>
    /// Staging takes precedence over dev. If both flags are true, StagingUrl is returned, and
    /// LiveUrl is used only when both are false.
    /// </summary>
    public string SynapseServerUrl {
        get {
            if (StagingMode) return StagingUrl;
            if (DevMode) return DevUrl;
            return LiveUrl;
        }
    }

    public string ImageUrl {
        get {
            return "http://cdn.cardgame.example/unleashed/images/";
        }
    }

	public override void Startup() {
        Messenger.AddListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
        _status = TManagerStatus.Started;
	}
	
	public override void Shutdown() {
        Messenger.RemoveListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
		_status = TManagerStatus.Shutdown;
	}

    /// <summary>
    /// Runs once all managers are ready. The load time is reported in milliseconds; for example,
    /// Time.time 3.25 with StartTime 1.0 gives 2250.
    /// </summary>
    protected void OnManagersBecameReady() {
        PromptRateGame(Managers.Initialization.LastResponse.iTunesAppID);

        Hashtable args = new Hashtable();
        args.Add("init", "1");
        args.Add("time_to_load", (int)((Time.time - Managers.Initialization.StartTime) * 1000));
        args.Add("startup", "1");
        Managers.Analytics.logCortexEvent("app_event", args);
    }

    protected void PromptRateGame(string iTunesAppID) {
        EtceteraBinding.askForReview(reviewLaunchCount, reviewHoursBetweenPrompts, reviewTitle, reviewMessage, iTunesAppID);
    }

    /// <summary>
    /// Contains is case-sensitive, so a device model that holds the same text in different case
    /// returns false.
    /// </summary>
    public static bool isAmazonBuild() {
        Debug.Log("Checking if amazon build: " + SystemInfo.deviceModel);
        return SystemInfo.deviceModel.Contains("Amazon");
    }
}
