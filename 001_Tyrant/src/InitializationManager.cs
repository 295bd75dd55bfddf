/*
 * Loads and refreshes the game's initialization data and tracks app sessions. Startup calls
 * InitGame; its reply is stored, the manager is marked started, a session is counted and FB is
 * initialized. Refresh and ForceRefresh call UpdateGame; that reply is stored the same way and
 * announced with INITIAL_DATA_UPDATED. ProcessData is the common path: it keeps LastResponse,
 * checks the version, may offer a client update and registers for remote notifications. Pause and
 * quit callbacks send session-length and notification analytics.
 */
using UnityEngine;
using System;
using System.Collections;

using PlayerAction = System.Action<Tyrant.Battle.Player>;

[AddComponentMenu("Tyrant/Managers/Initialization Manager")]
public class InitializationManager : GameManager
{
	#region public properties

	public InitResponse LastResponse { get; set; }
	public GetVersionResponse LastVersionResponse { get; set; }
	public float StartTime { get { return _startTime; } }
	public string Version { get { return _version; } }
	/// <summary>
	/// Counts real seconds since the last init or update request. Convert.ToInt32 rounds the float
	/// to the nearest whole number.
	/// </summary>
	public int SecondsSinceLastUpdate { get { return Convert.ToInt32(Time.realtimeSinceStartup - _lastLocalUpdateTime); } }
	/// <summary>
	/// The comparison is strict, so at exactly UpdateSeconds no refresh is due yet.
	/// </summary>
	public bool NeedsUpdate { get { return SecondsSinceLastUpdate > UpdateSeconds; } }
	
	#endregion

	#region private members
	
	protected string _version;
	
	protected float _lastLocalUpdateTime;
	
	/// <summary>
	/// Reference time, in Time.time, for the session-length and time_to_load metrics.
	/// </summary>
	protected float _startTime;
	
	
	public int UpdateSeconds = 3600; // one hour

	private System.DateTime _sessionTimestamp; 
	/// <summary>
	/// Sessions closer together than this many seconds count once. _sessionTimestamp starts at
	/// DateTime's default, so the first call always counts.
	/// </summary>
	private int _sessionInterval = 5;
	
	#endregion
		
	#region public methods

	public override void Startup()
	{
		// The clock is taken when the request starts, not when the reply arrives.
		_lastLocalUpdateTime = Time.realtimeSinceStartup;
		
		// _status becomes Started only in OnStartupComplete, so the manager stays unstarted until
		// the init reply arrives.
		StartCoroutine(_service.InitGame(OnStartupComplete));
	}
	
	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}
	
	#endregion
	
	#region protected methods
	
	public void Refresh()
	{
		if (NeedsUpdate)
		{
			Debug.LogWarning("updating init data");
			
			_lastLocalUpdateTime = Time.realtimeSinceStartup;
			// Refresh resets _startTime so time_to_load measures this request. ForceRefresh leaves
			// it unchanged, so its time_to_load counts from the last reset.
			_startTime = Time.time;
			StartCoroutine(_service.UpdateGame(OnInitialDataLoaded));
		}
	}
	
	public void ForceRefresh()
	{
		Debug.LogWarning("updating init data");
		
		_lastLocalUpdateTime = Time.realtimeSinceStartup;
		StartCoroutine(_service.UpdateGame(OnInitialDataLoaded));
	}
	
	private void OnStartupComplete(InitResponse res)
	{
        ProcessData(res);
        
        _status = TManagerStatus.Started;
        HandleNewSession();

        Debug.Log("calling fb init");
        FB.Init(OnFBInit);
        Managers.Analytics.logCortexEvent("tutorial", "0", "10");
	}

    private void OnFBInit()
    {
        Debug.Log("FB init");
    }
    
    /// <summary>
    /// On pause, reports the session length since _startTime and restarts that clock. On resume,
    /// counts a new session, subject to the five-second debounce. Focus is sent as "0" on pause and
    /// "1" on resume.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        Hashtable data = new Hashtable();
        data.Add("focus", "" + (pause?0:1));
        if (pause)
        {
            data.Add("session_length", (int)(Time.time-_startTime));
            _startTime = Time.time;
        }
        else
        {
            HandleNewSession();
        }
        Managers.Analytics.logCortexEvent("app_event", data);
        logNotifications();
    }
    
    void OnApplicationQuit()
    {
        Hashtable data = new Hashtable();
        data.Add("closed", "1");
        data.Add("session_length", (int)(Time.time-_startTime));
        Managers.Analytics.logCortexEvent("app_event", data);
        logNotifications();
    }
	

	/// <summary>
	/// Unlike startup, an update reply broadcasts INITIAL_DATA_UPDATED, so listeners such as
	/// GuildManager re-read LastResponse.
	/// </summary>
	private void OnInitialDataLoaded(InitResponse res)
	{
		ProcessData(res);
		
		Messenger.Broadcast("INITIAL_DATA_UPDATED");

        Hashtable data = new Hashtable();
        data.Add("init", "1");
        data.Add("time_to_load", Time.time-_startTime);
        Managers.Analytics.logCortexEvent("app_event", data);
	}
    
    private void logNotifications()
    {        
        // Only notification times above zero are reported.
        if(Managers.Player.EnergyNotificationTime > 0)
        {
            Hashtable data = new Hashtable();
            data.Add("type", "2");
            data.Add("fire_time", Managers.Player.EnergyNotificationTime);
            Managers.Analytics.logCortexEvent("notification", data);
        }
        if(Managers.Player.StaminaNotificationTime > 0)
        {
            Hashtable data = new Hashtable();
            data.Add("type", "3");
            data.Add("fire_time", Managers.Player.StaminaNotificationTime);
            Managers.Analytics.logCortexEvent("notification", data);
        }
    }
	
	/// <summary>
	/// Each counted session increments session_count in PlayerPrefs. Sessions 2 and 10 also send
	/// one-off filtered events; for example, a stored 1 becomes 2 and sends session2.
	/// </summary>
	private void HandleNewSession()
	{
		if (DateTime.Now.Subtract(_sessionTimestamp).TotalSeconds < _sessionInterval)
		{
			return;
		}
		_sessionTimestamp = DateTime.Now;
		
		Debug.Log("New Session event");
		
        Managers.Analytics.SendSimpleAdXEvent("Launch", string.Empty, string.Empty);
		int sessionCount = PlayerPrefs.GetInt("session_count", 0);
		sessionCount++;
		
		PlayerPrefs.SetInt("session_count", sessionCount);

		if (sessionCount == 2)
		{
			Managers.Analytics.SendFilteredAdXEvent("session2");
		}
		else if (sessionCount == 10)
		{
			Managers.Analytics.SendFilteredAdXEvent("session10");
		}
	}
	
	private void ProcessData(InitResponse res)
	{
		LastResponse = res;
        CheckVersion(res.Response.Version);

        int serverClient = res.LatestClientVersion;
        int localClient = AppManager.CLIENT_VERSION;
        // A zero server value never prompts. Only a strictly higher integer than
        // AppManager.CLIENT_VERSION shows the alert.
        if(serverClient > 0 && serverClient > localClient)
        {
            // Removing before adding leaves exactly one subscription when ProcessData runs
            // repeatedly.
            EtceteraManager.alertButtonClickedEvent -= onClickUpdate;
            EtceteraManager.alertButtonClickedEvent += onClickUpdate;
            EtceteraBinding.showAlertWithTitleMessageAndButton("New Version", "A new update is available!  Please update now.", "Update");
            Debug.Log("Client needs an update. " + res.iTunesAppID);
        }

        UnityEngine.NotificationServices.ClearLocalNotifications();
		EtceteraBinding.setBadgeCount(0);
		// Registers only when the response names an app id and no device token is known yet.
		if (res.uaAppID != string.Empty && EtceteraManager.deviceToken == null)
		{
			registerForNotifications(res);
		}
	}

    private void registerForNotifications(InitResponse res)
    {
        string uaAppID = res.uaAppID;
        string uaAppSecret = res.uaAppSecret;
        Debug.Log("<***> Logging into Urban Airship using key="+uaAppID); 
        // Same unsubscribe-then-subscribe pattern, so repeated registration does not stack
        // handlers.
        EtceteraManager.urbanAirshipRegistrationFailedEvent -= onUrbanAirshipFail;
        EtceteraManager.urbanAirshipRegistrationSucceededEvent -= onUrbanAirshipSuccess;
        EtceteraManager.remoteNotificationReceivedEvent -= onNotificationReceived;
        EtceteraManager.remoteRegistrationFailedEvent -= onRegisterNotificationFail;
        EtceteraManager.remoteRegistrationSucceededEvent -= onRegisterNotificationSuccess;
        EtceteraManager.urbanAirshipRegistrationFailedEvent += onUrbanAirshipFail;
        EtceteraManager.urbanAirshipRegistrationSucceededEvent += onUrbanAirshipSuccess;
        EtceteraManager.remoteNotificationReceivedEvent += onNotificationReceived;
        EtceteraManager.remoteRegistrationFailedEvent += onRegisterNotificationFail;
        EtceteraManager.remoteRegistrationSucceededEvent += onRegisterNotificationSuccess;

        EtceteraBinding.setUrbanAirshipCredentials( uaAppID, uaAppSecret );
        EtceteraBinding.registerForRemoteNotifcations( P31RemoteNotificationType.Alert | P31RemoteNotificationType.Badge | P31RemoteNotificationType.Sound );
    }
    
    void onUrbanAirshipSuccess()
    {
            Debug.Log("<***> Urban Airship Success");
    }
    void onUrbanAirshipFail(string pError)
    {
            Debug.Log("<***> Urban Airship Fail: " + pError);
    }
    
    void onNotificationReceived(System.Collections.IDictionary notification)
    {
        Debug.Log("<***> Notification Received: " + notification);
    }

    void onRegisterNotificationFail(string pError)
    {
        Debug.Log("<***> Remote Register Fail: " + pError);
    }

    void onRegisterNotificationSuccess(string deviceToken)
    {
        Debug.Log("<***> Remote Register S: " + deviceToken);
        // Sends the device token from a successful registration to the service.
        StartCoroutine(_service.setDeviceToken(deviceToken));
    }
	
	public void clearLatestReports()
	{
		if (LastResponse != null)
		{
			LastResponse.reports = null;
		}
	}
	
	public void clearSpecialEvent()
	{
		if (LastResponse != null)
		{
			LastResponse.EventBanner = null;
		}
	}
	
	public void GetVersion()
	{
		StartCoroutine(_service.GetVersionNumber(OnVersionRetrieved));
	}
	
	public void CheckVersion(string version)
	{
		Debug.Log("version retrieved: " + version);
		// In battle, mission or store screens the check returns early without recording the
		// version, so a change is caught by a later check.
		if (Managers.ScreenMgr.CurrentScreen == TScreen.Battle || Managers.ScreenMgr.CurrentScreen == TScreen.Mission || Managers.ScreenMgr.CurrentScreen == TScreen.Store)
		{
			return;
		}
		
		// The first version seen is only recorded. A later, different value loads the ResetScreen
		// level, and the new value is stored either way.
		if (!string.IsNullOrEmpty(_version) && _version != version)
		{
			Application.LoadLevel("ResetScreen");
		}
		_version = version;
	}
	
	private void OnVersionRetrieved(GetVersionResponse response)
	{
		CheckVersion(response.Response.Version);
		LastVersionResponse = response;
		Messenger.Broadcast("VERSION_UPDATED");
	}
    private void onClickUpdate(string text) 
    {
            // Opens the app's store page using the id in LastResponse, then loads ResetScreen.
            EtceteraBinding.showWebPage("https://itunes.apple.com/app/id" + LastResponse.iTunesAppID, false);
            Application.LoadLevel("ResetScreen");
    }

	#endregion
}
