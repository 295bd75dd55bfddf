/*
 * Stores the device's user ID and password in PlayerPrefs and asks the service for the user
 * account at startup. If the server offers a different profile linked to a platform account while
 * local credentials already exist, a confirmation popup shows that profile's name, trophies and
 * stars. FinishAuthentication then either adopts the new credentials or keeps the old ones, and
 * broadcasts CREDENTIALS_UPDATED. The manager counts as started only after that step.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Authentication Manager")]
public class AuthenticationManager : GameManager {
    const string CONF_MSG = "We've found an existing Tyrant profile linked to your {0} account.  Would you like to use this Tyrant profile?";

    public Popup confPopup;
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh trophyLabel;
	public tk2dTextMesh starsLabel;

    private GetUserAccountResponse _response;

    /// <summary>
    /// Returns an empty string when no ID has been saved, and HasCredentials relies on that.
    /// </summary>
    public string UserID {
        get {
            if (PlayerPrefs.HasKey("user_id")){
                return PlayerPrefs.GetString("user_id");
            }
            return string.Empty;
        }
        set {
            PlayerPrefs.SetString("user_id", value);
        }
    }

    public string Password {
        get {
            if (PlayerPrefs.HasKey("password")){
                return PlayerPrefs.GetString("password");
            }
            return string.Empty;
        }
        set {
            PlayerPrefs.SetString("password", value);
        }
    }

    public bool HasCredentials {
        get { return !string.IsNullOrEmpty(UserID); }
    }

    /// <summary>
    /// Only the presence of the key matters. It is set once the player declines a linked profile,
    /// so later launches skip the popup.
    /// </summary>
    public bool NoSync {
        get { return PlayerPrefs.HasKey("no_sync"); }
    }

	public override void Startup()
    {
        if(HasCredentials) {
            Debug.Log("authentication has credentials: " + UserID);
            Messenger.Broadcast("CREDENTIALS_UPDATED");
        }
		GetUserAccount();
	}

    public override void Shutdown() {
        _status = TManagerStatus.Shutdown;
    }
    
    public void ResetCredentials() {
        UserID = string.Empty;
        Password = string.Empty;
        // Removes every PlayerPrefs key, including no_sync and the adx_ send-once flags.
        PlayerPrefs.DeleteAll();
    }

    public void GetUserAccount() {
        StartCoroutine(_service.GetUserAccount(OnUserAccount));
    }

    void OnUserAccount(GetUserAccountResponse response) {
		Debug.Log("user account received result: " + response.Response.Result);
		_response = response;
        Managers.Analytics.logCortexEvent("tutorial", "0", "1");
        // The popup is shown only when the server offers a new user, this device already has
        // credentials, and a platform link exists. In any other case the new credentials, if there
        // are any, are taken directly.
        if(_response.NewUser.Length > 0 && HasCredentials && _response.PlatformLink.Length > 0) {
            if(NoSync) {
                OnConfirmNo();
            } else {
    			nameLabel.text = _response.UserData.Name;
    			trophyLabel.text = _response.UserData.TrophyRating.ToString();
    			starsLabel.text = _response.UserData.Stars.ToString();
    			confPopup.OpenPopup(string.Empty, string.Format(CONF_MSG, _response.PlatformLink));
            }
        } else {
            FinishAuthentication();
        }
    }

    public void OnConfirmYes() {
        FinishAuthentication();
	}
	
	public void OnConfirmNo() {
        // Clearing NewUser makes FinishAuthentication keep the existing credentials instead of
        // replacing them.
        _response.NewUser = string.Empty;
        PlayerPrefs.SetString("no_sync", "no_sync");
        FinishAuthentication();
	}

    void FinishAuthentication() {
        // An empty NewUser leaves the stored ID and password untouched.
        if(_response.NewUser.Length > 0) {
            UserID = _response.NewUser;
            Password = _response.NewPassword;
            Debug.Log("new user id: " + UserID);
        }
        if(_response.UseStaging) {
            Managers.App.StagingMode = true;
        }
        confPopup.ClosePopup();
        Messenger.Broadcast("CREDENTIALS_UPDATED");
		// Startup never sets the status, so the manager reports Started only after the account
		// response has been handled.
		_status = TManagerStatus.Started;
        Managers.Analytics.logCortexEvent("tutorial", "0", "5");
    }
}
