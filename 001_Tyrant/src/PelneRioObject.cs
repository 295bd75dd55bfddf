using UnityEngine;

/// <summary>
/// Passes Sollenex API events on to manager startup and records whether the player has ever
/// signed in.
/// </summary>
public class PelneRioObject : MonoBehaviour
{ 
	string mAuthToken;
	long mUserId;
	bool mGuest;
	
	bool _hasLogged;
	
	bool _hasClicked;
	
	public Managers managers;
	
	/// <summary>
	/// Set only after the player opened the Sollenex window in this run and then became a
	/// non-guest user.
	/// </summary>
	public bool IsEverLogged {
		get { return PlayerPrefs.HasKey( "kong_done" ); }
	}
	
	void Start() {
		SollenexAPI api = SollenexAPI.Initialize(0L, "YOUR_SOLLENEX_API_KEY"); 	
       	api.SetEventListener("Sollenex", "HandleSollenexEvent");
		api.Mobile.ButtonSetNativeRendering(false);
	}
	
	/// <summary>
	/// Counts as a guest while the API is missing or not yet ready.
	/// </summary>
	public bool IsGuest()
	{
		SollenexAPI api = SollenexAPI.GetAPI();
		if ( api==null || !api.IsReady()) {			
			return true;
		}
		return api.Services.IsGuest();
	}
	
		
	/**
	 * Opens the Sollenex window.
	 **/
    public void OnKongButton()
	{		
		SollenexAPI api = SollenexAPI.GetAPI();
		if ( api==null || !api.IsReady()) {			
			return;
		}
		api.Mobile.OpenSollenexWindow();
		_hasClicked = true;
	}
	
	System.Action<bool> _callback;
	public void SetCallback( System.Action<bool> callback ) {
		_callback = callback;
	}
	
	/**
	 * Called when certain events happen in the Sollenex API. The API will setup a listener that will trigger this function.
	 * We should see if the user signed in, see who she/he is, etc
	 **/
	void HandleSollenexEvent(string eventName) {
		// The callback receives true for every event, before the event itself is handled.
		if( _callback != null ) _callback( true );
		//Call getAPI statically to retrieve the API object we instantiated above. This is smarter than using a public variable because it will work from any class.
		SollenexAPI mAPI = SollenexAPI.GetAPI();				
		switch ( eventName ) {
		case "KONG_API_EVENT_READY":
			//After the API loads, check if the user is a guest or already has an auth token.
			Debug.Log( "Sollenex API is ready" );
			if( !Managers.IsReady ) {
				// A guest and a player with an auth token both count as signed in, which unblocks
				// manager startup.
				if( mAPI.Services.IsGuest() || ( mAPI.Services.GetGameAuthToken() != null ) ) {
					_hasLogged = true;
					managers.OnKongLogged();
				}
			}
			break;
		case "KONG_API_EVENT_USER_CHANGED":
			mUserId=mAPI.Services.GetUserId();
			mGuest=mAPI.Services.IsGuest();
			Debug.Log( "EVENT USER CHANGED: user " + mUserId + " " + (mGuest ? "is" : "is not") + " a guest" );
			if( _hasClicked && !mGuest ) PlayerPrefs.SetString( "kong_done", "done" );
			break;
		case "KONG_API_EVENT_GAME_AUTH_TOKEN_CHANGED":
			mUserId=mAPI.Services.GetUserId();
			mAuthToken = mAPI.Services.GetGameAuthToken();
			mGuest=mAPI.Services.IsGuest();
			Debug.Log( "EVENT GAME AUTH: user " + mUserId + " " + (mGuest ? "is" : "is not") + " a guest" );
			Debug.Log( "game auth has changed to:"+mAuthToken );
			
			// Once the game is running, a new auth token sends the player to the reset screen.
			if( Managers.IsReady ) {
				Application.LoadLevel("ResetScreen");
			}
			
			// Stops this event from reporting a sign-in that has already been reported here.
			if( !_hasLogged && !Managers.IsReady ) {
				_hasLogged = true;
				managers.OnKongLogged();
			}
			break;
		case "KONG_API_EVENT_OPENING_SOLLENEX":
			Debug.Log( "Sollenex Window is opening" );
			break;
		case "KONG_API_EVENT_CLOSED_SOLLENEX":
			Debug.Log( "Sollenex Window is closed" );
			break;
		case "KONG_API_EVENT_SERVICE_UNAVAILABLE":
			Debug.Log( "Sollenex Service Unavailable" );
			break;
		}
		
		// Hands the event back to the API after local handling.
		mAPI.MessageReceived(eventName);
	}	
}
