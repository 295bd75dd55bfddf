/*
 * Drives scene changes for the game's UI, together with the black fade overlay, the startup
 * loading cover and two stacks of open popups. Startup shows the loading cover and waits until
 * Managers.IsReady, plus MinLoadingSeconds, before it replays any screen asked for in the
 * meantime. NavigateTo rejects calls while a load runs and holds itself back behind pending
 * achievement popups by storing its arguments. Otherwise it fades to black, sets the nav bar and
 * music for the target screen and starts LoadScreen, which loads the scene, fades back in and
 * commits the change in LoadScreenComplete. Open, Close and DequeuePopup keep modal and non-modal
 * popups on separate stacks, prefer a modal one when choosing what to show, and replay a held
 * navigation once both stacks are empty.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;

using Tyrant.Utils;

/// <summary>
/// The ScreenManager handles navigation between screens, screen fading
/// and the queue of open popups.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Screen Manager")]
public class ScreenManager : GameManager
{
	/// <summary>
	/// Shown by ShowLoading during startup; while it is up, _isLoading is true and NavigateTo only
	/// records the target screen.
	/// </summary>
	public Transform LoadingBG;
	/// <summary>
	/// Seconds taken by each fade direction: the fade to black before a scene load and the fade
	/// back in after it.
	/// </summary>
	public float LoadingFadeTime = 2;
	/// <summary>
	/// Extra seconds WaitForReady waits after managers report ready, before the loading cover is
	/// removed.
	/// </summary>
	public float MinLoadingSeconds = 2f;
	/// <summary>
	/// When set, Startup creates a LocalTimer that calls OnSnapToWholePixels after AutoSnapInterval
	/// seconds.
	/// </summary>
	public bool AutoSnapToWholePixels = true;
	public float AutoSnapInterval = 3f;
	
	public tk2dSlicedSprite ShadowBG;
	public tk2dSlicedSprite FadeToBlackBG;
	public NavBar MainNav;
	public Popup DefaultInfoPopup;
	public DailyBonusPopup SelectBonusPopup;
	public BattleReportsPopup NewReportsPopup;
	public EventPopup SpecialEventPopup;
	
	public float TutorialLayer = -1200;
	
	public NotificationDisplay NotifyTemplate;
	public float NotificationLayer = -1250;
	public float NotificationDisplayTime = 1.0f;
	public float NotificationFadeTime = 0.5f;
	
	public ScreenOrientation initialOrientation = ScreenOrientation.AutoRotation;
	public bool autoRotateToLandscapeLeft = true;
	public bool autoRotateToLandscapeRight = true;
	public bool autoRotateToPortrait = false;
	public bool autoRotateToPortraitUpsideDown = false;

	/// <summary>
	/// Created in Startup and ticked from Update; Update skips it while it is still null.
	/// </summary>
	public KeyboardUtil keyboard;
	
	/// <summary>
	/// Part of the fade logic, this keeps track of the fade in/out of the overlay.
	/// Used to prevent NavigateTo calls while fading is happening.
	/// </summary>
	bool isFading = false;
	
	/// <summary>
	/// _curScreen changes only in LoadScreenComplete; _nextScreen holds the requested target from
	/// NavigateTo until that method resets it to None.
	/// </summary>
	TScreen _curScreen = TScreen.None;
	TScreen _nextScreen = TScreen.None;
	/// <summary>
	/// _isLoading tracks the startup loading cover; _isLoadingScreen is true from the start of a
	/// scene change until LoadScreenComplete and makes NavigateTo return false at once.
	/// </summary>
	bool _isLoading = false;
	bool _isLoadingScreen = false;
	/// <summary>
	/// Screen, force flag and param, in that order, of a navigation held for achievement popups;
	/// Close replays it, and any later NavigateTo call drops it.
	/// </summary>
	ArrayList _queuedNavigate;
	
	/// <summary>
	/// The top of each stack is the most recently opened popup; when choosing what to show next,
	/// DequeuePopup looks at the modal stack first.
	/// </summary>
	Stack _popupQueue;
	Stack _popupModalQueue;
	Popup _activePopup = null;
	
	LocalTimer _timerSnapper = null;
	
	tk2dCamera _cam;
		
	bool _uiLocked;

	/// <summary>
	/// Requires a tk2dCamera in the scene, as the found object is used at once; its scaled
	/// resolution gives ScreenWidth and ScreenHeight, which Notify uses to center notifications.
	/// </summary>
	void Awake()
	{
		Screen.orientation = initialOrientation;
		Screen.autorotateToLandscapeLeft = autoRotateToLandscapeLeft;
		Screen.autorotateToLandscapeRight = autoRotateToLandscapeRight;
		Screen.autorotateToPortrait = autoRotateToPortrait;
		Screen.autorotateToPortraitUpsideDown = autoRotateToPortraitUpsideDown;
		
		_cam = (tk2dCamera)FindObjectOfType(typeof(tk2dCamera));
		ScreenWidth = _cam.ScaledResolution.x;
		ScreenHeight = _cam.ScaledResolution.y;
	}

	public float ScreenWidth { get; set; }
	public float ScreenHeight { get; set; }
	
	/// <summary>
	/// DequeuePopup clears _activePopup and DisplayPopup sets it again, so this stays true while
	/// one popup replaces another.
	/// </summary>
	public bool IsPopupOpen
	{
		get
		{
			return _activePopup != null;
		}
	}

	/// <summary>
	/// Rebuilt empty by each NavigateTo that starts a load; EditDeck adds edit=1 and Fusion adds
	/// fusion set to the param, for the loaded scene to read.
	/// </summary>
	public Dictionary<string, string> ScreenParams { get; set; }
	
	public tk2dCamera ActiveCamera
	{
		get { return _cam; }
	}
	
	public TScreen CurrentScreen
	{
		get { return _curScreen; }
	}
	
	public bool IsUILocked
	{
		get { return _uiLocked; }
	}
	
	/// <summary>
	/// The Startup method kicks off the ScreenManager.
	/// </summary>
	public override void Startup()
	{
		// The popup stacks exist only after this call, so it runs before the listeners below,
		// whose handlers open popups.
		ResetPopups();
		
		Messenger.AddListener("DAILY_BONUS_AVAILABLE", OnDailyBonusAvailable);
		Messenger.AddListener("SPECIAL_EVENT_AVAILABLE", OnEventAvailable);
		Messenger.AddListener("NEW_REPORTS_AVAILABLE", OnReportsAvailable);
		Messenger<List<DataObject>>.AddListener("ACHIEVEMENTS_COMPLETED", OnAchievementsCompleted);

		// The handler stops this timer and SnapToWholePixels starts it again, so a snap pass
		// repeats about every AutoSnapInterval seconds.
		if (AutoSnapToWholePixels)
		{
			_timerSnapper = gameObject.AddComponent<LocalTimer>();
			_timerSnapper.Interval = AutoSnapInterval;
			_timerSnapper.NotifyMethod = "OnSnapToWholePixels";
			_timerSnapper.StartTimer();
		}
		
		// ShowLoading raises _isLoading, so NavigateTo calls made until WaitForReady ends only
		// record _nextScreen, which BecameReady then replays.
		HideShadow();
		HideNav();
		ShowLoading();
		StartCoroutine(WaitForReady());
		_status = TManagerStatus.Started;

		keyboard = new KeyboardUtil();
	}
	
	void Update(){
		
		if(keyboard !=null){
			keyboard.Update();
		}
		
	}
	
	public override void Shutdown()
	{
		Messenger.RemoveListener("DAILY_BONUS_AVAILABLE", OnDailyBonusAvailable);
		Messenger.RemoveListener("SPECIAL_EVENT_AVAILABLE", OnEventAvailable);
		Messenger.RemoveListener("NEW_REPORTS_AVAILABLE", OnReportsAvailable);
		Messenger<List<DataObject>>.RemoveListener("ACHIEVEMENTS_COMPLETED", OnAchievementsCompleted);
		// A screen load still under way would otherwise complete after a restart, in place of the
		// navigation asked for then.
		StopAllCoroutines();
	
		// Resets every load and fade flag, so a later Startup and NavigateTo are not blocked by a
		// load the coroutines stop cut short.
		_isLoading = false;
		_isLoadingScreen = false;
		isFading = false;
		_curScreen = TScreen.None;
		_nextScreen = TScreen.None;
		
		HideShadow();
		HideFadeToBlack();
		HideLoading();
		HideNav();
		UnlockUI();

		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// Each broadcast creates and opens a new copy of the prefab, so two broadcasts open two
	/// popups.
	/// </summary>
	void OnDailyBonusAvailable()
	{
		DailyBonusPopup popup = Instantiate(SelectBonusPopup) as DailyBonusPopup;
		popup.OpenPopup();
	}
	
	void OnEventAvailable()
	{
		EventPopup popup = Instantiate(SpecialEventPopup) as EventPopup;
		popup.OpenPopup();
	}
	
	void OnReportsAvailable()
	{
		BattleReportsPopup popup = Instantiate(NewReportsPopup) as BattleReportsPopup;
		popup.OpenPopup();
	}

	/// <summary>
	/// Each completed achievement is shown in a copy of the nav bar's achievement popup, and then
	/// counts as shown: closing the last copy lets a held screen change go on.
	/// </summary>
	void OnAchievementsCompleted(List<DataObject> completed)
	{
		foreach (DataObject achievement in completed)
		{
			// The nav bar's AchievementPopup is the prefab; the as cast hands null to
			// LoadAchievement for any entry that is not ServiceAchievementData.
			AchievementPopup popup = Instantiate(MainNav.AchievementPopup) as AchievementPopup;
			popup.LoadAchievement(achievement as ServiceAchievementData);
			popup.OpenPopup();
		}
		Managers.Achievement.ClearCompleted();
	}

	/// <summary>
	/// Polls once per frame until managers are ready, then waits MinLoadingSeconds more; with the
	/// default 2, the cover lifts no sooner than two seconds after readiness.
	/// </summary>
	IEnumerator WaitForReady()
	{
		while (!Managers.IsReady)
		{
			yield return 0;
		}
		yield return new WaitForSeconds(MinLoadingSeconds);
		BecameReady();
	}
	
	/// <summary>
	/// HideLoading must come first, since NavigateTo returns false while _isLoading is set.
	/// </summary>
	void BecameReady()
	{
		HideLoading();
		if (_nextScreen != TScreen.None)
		{
			NavigateTo(_nextScreen);
		}
	}

	/// <summary>
	/// Stops the timer before the pass; SnapToWholePixels starts it again when
	/// AutoSnapToWholePixels is set.
	/// </summary>
	void OnSnapToWholePixels()
	{
		_timerSnapper.StopTimer();
		SnapToWholePixels();
	}

	/// <summary>
	/// Passes the local position of every Transform in the scene through ToWholeVector; runs from
	/// the timer and after each scene load.
	/// </summary>
	public void SnapToWholePixels()
	{
		foreach (Transform t in FindObjectsOfType(typeof(Transform)) as Transform[])
		{
			t.localPosition = t.localPosition.ToWholeVector();
		}
		
		// A direct call also restarts the timer when auto-snap is on.
		if (AutoSnapToWholePixels)
		{
			_timerSnapper.StartTimer();
		}
	}

	public void NavigateBack()
	{

	}

	/// <summary>
	/// Returns true only when a load was started. Guards run in order: a load in progress rejects
	/// outright, pending achievements hold the call, the startup cover or unready managers keep
	/// only _nextScreen, and the current screen is skipped unless force is set.
	/// </summary>
	public bool NavigateTo(TScreen screen, bool force = false, string param = "")
	{
		Debug.Log("current level: " + Application.loadedLevelName + ", loading level: " + screen.ToString() );
		if (_isLoadingScreen)
		{
			Debug.Log("waiting for screen load...");
			return false;
		}
		// Recorded before the later guards so BecameReady can replay a request made during
		// startup.
		_nextScreen = screen;
		_queuedNavigate = null;
		
		// do a round of achievement checking to see if we should pop-up
		// a dialog before moving to the new scene
		if (Managers.Achievement.HasCompleted)
		{
			Managers.Achievement.BroadcastCompleted();
			// Keeps the arguments so Close can repeat this exact call once every popup is closed.
			_queuedNavigate = new ArrayList();
			_queuedNavigate.Add(screen);
			_queuedNavigate.Add(force);
			_queuedNavigate.Add(param);
			return false;
		}
		
		if (_isLoading || !Managers.IsReady)
		{
			Debug.Log("waiting for screen load...");
			return false;
		}

		// Example: NavigateTo(Home) while on Home returns false; NavigateTo(Home, true) reloads
		// it.
		if (!force && _curScreen == screen)
		{
			
			return false;
		}

		// Set before the broadcast, so a NavigateTo made by a SCREEN_NAVIGATING_AWAY listener is
		// rejected until LoadScreenComplete.
		_isLoadingScreen = true;
		Messenger.Broadcast("SCREEN_NAVIGATING_AWAY");
		
		// Closes the shown popup and drops both stacks, so queued popups do not carry over into
		// the new scene.
		ResetPopups();

		ShowFadeToBlack();
		ScreenParams = new Dictionary<string, string>();
		// EditDeck and Fusion reuse the scenes of Home and Upgrade and differ only in
		// ScreenParams; Battle plays boss music when param is "boss"; Sandbox, DebugScreen and
		// ResetScreen leave nav bar and music as they are.
		switch(_nextScreen)
		{
		case TScreen.Home:
			ShowNav();
			Managers.Audio.PlayDefaultMusic();
			StartCoroutine(LoadScreen("HomeScreen"));
			break;
		case TScreen.EditDeck:
			ShowNav();
			Managers.Audio.PlayDefaultMusic();
			ScreenParams.Add("edit", "1");
			StartCoroutine(LoadScreen("HomeScreen"));
			break;
		case TScreen.Commander:
			ShowNav();
			Managers.Audio.PlayDefaultMusic();
			StartCoroutine(LoadScreen("CommanderScreen"));
			break;
		case TScreen.Mission:
			ShowNav();
			Managers.Audio.PlayDefaultMusic();
			StartCoroutine(LoadScreen("MissionScreen"));
			break;
		case TScreen.Battle:
			HideNav();
			if (param == "boss")
				Managers.Audio.PlayBossMusic();
			else
				Managers.Audio.PlayCombatMusic();
			StartCoroutine(LoadScreen("BattleScreen"));
			break;
		case TScreen.Hunting:
			ShowNav();
			Managers.Audio.PlayDefaultMusic();
			StartCoroutine(LoadScreen("HuntingScreen"));
			break;
		case TScreen.Store:
			ShowNav();
			Managers.Audio.PlayDefaultMusic();
			StartCoroutine(LoadScreen("StoreScreen"));
			break;
		case TScreen.Upgrade:
			ShowNav();
			Managers.Audio.PlayDefaultMusic();
			StartCoroutine(LoadScreen("UpgradeScreen"));
			break;
		case TScreen.Fusion:
			ShowNav();
			Managers.Audio.PlayDefaultMusic();
			ScreenParams.Add("fusion", param);
			StartCoroutine(LoadScreen("UpgradeScreen"));
			break;
		case TScreen.Guild:
			ShowNav();
			Managers.Audio.PlayDefaultMusic();
			StartCoroutine(LoadScreen("GuildScreen"));
			break;
		case TScreen.Sandbox:
			StartCoroutine(LoadScreen("SandboxScreen"));
			break;
		case TScreen.DebugScreen:
			StartCoroutine(LoadScreen("DebugScreen"));
			break;
		case TScreen.ResetScreen:
			StartCoroutine(LoadScreen("ResetScreen"));
			break;
		case TScreen.LostConnection:
			HideNav();
			StartCoroutine(LoadScreen("LostConnection"));
			break;
		}

		return true;
	}

	/// <summary>
	/// Waiting on isFading first lets the fade to black just started finish, so the scene switch
	/// happens behind an opaque overlay; LoadScreenComplete runs only after the fade back in ends.
	/// </summary>
	IEnumerator LoadScreen(string screenName)
	{
		while(isFading)
		{
			yield return 0;
		}
		while (!Managers.IsReady)
		{
			yield return 0;
		}

		Application.LoadLevel(screenName);
		
		HideFadeToBlack();
		while(isFading)
		{
			yield return 0;
		}
		
		LoadScreenComplete();
	}
	
	/// <summary>
	/// Snapping and anchor binding run before SCREEN_LOADED so listeners see placed objects;
	/// _curScreen is set last, and clearing _isLoadingScreen then opens NavigateTo again.
	/// </summary>
	void LoadScreenComplete()
	{
		SnapToWholePixels();
		BindCameraAnchors();
		Managers.Initialization.Refresh();
		
		// Only these screens trigger ANNOUNCEMENT_CHECK; Commander, Battle, Guild and the utility
		// screens do not.
		if (_nextScreen == TScreen.Home
			|| _nextScreen == TScreen.EditDeck
			|| _nextScreen == TScreen.Mission
			|| _nextScreen == TScreen.Hunting
			|| _nextScreen == TScreen.Store
			|| _nextScreen == TScreen.Upgrade
			|| _nextScreen == TScreen.Fusion)
		{
			Messenger.Broadcast("ANNOUNCEMENT_CHECK");
		}
		
		// The nav button name is the screen name plus Screen: Mission selects MissionScreen,
		// EditDeck selects EditDeckScreen.
		MainNav.SelectButton(_nextScreen.ToString() + "Screen");
		
		UnlockUI();

		SwipeGrid.CheckForTop();

		Resources.UnloadUnusedAssets();

		Messenger.Broadcast("SCREEN_LOADED");

		_curScreen = _nextScreen;
		_nextScreen = TScreen.None;
		_isLoadingScreen = false;
	}
	
    /// <summary>
    /// Points every anchor in the new scene at the camera found in Awake, then broadcasts
    /// SCREEN_ANCHORED.
    /// </summary>
    void BindCameraAnchors()
	{
		foreach(tk2dCameraAnchor anchor in FindObjectsOfType(typeof(tk2dCameraAnchor)))
		{
			anchor.AnchorCamera = _cam.camera;
		}
		Messenger.Broadcast("SCREEN_ANCHORED");
	}

	void ShowLoading()
	{
		_isLoading = true;
		LoadingBG.gameObject.SetActive(true);
	}
	
	void HideLoading()
	{
		_isLoading = false;
		LoadingBG.gameObject.SetActive(false);
	}

	/// <summary>
	/// An overlay that is already opaque starts no tween; FadeToBlackComplete clears isFading at
	/// once so LoadScreen does not wait. Otherwise iTween moves alpha from 0 to 1 over
	/// LoadingFadeTime, calling back by method name on this GameObject.
	/// </summary>
	void ShowFadeToBlack()
	{
		if (FadeToBlackBG.color.a == 1.0f)
		{
			FadeToBlackComplete();
			return;
		}
		FadeToBlackBG.gameObject.SetActive(true);
		isFading = true;
		Hashtable paramHash = new Hashtable();
		paramHash.Add("from", 0);
		paramHash.Add("to", 1);
		paramHash.Add("time", LoadingFadeTime);
		paramHash.Add("onupdate", "FadeToBlackCallBack");
		paramHash.Add("oncomplete", "FadeToBlackComplete");
		iTween.ValueTo(gameObject, paramHash);
	}
	
	/// <summary>
	/// Always tweens from 1 to 0, whatever the current alpha.
	/// </summary>
	void HideFadeToBlack()
	{
		FadeToBlackBG.gameObject.SetActive(true);
		isFading = true;
		Hashtable paramHash = new Hashtable();
		paramHash.Add("from", 1);
		paramHash.Add("to", 0);
		paramHash.Add("time", LoadingFadeTime);
		paramHash.Add("onupdate", "FadeToBlackCallBack");
		paramHash.Add("oncomplete", "FadeToBlackComplete");
		iTween.ValueTo(gameObject, paramHash);
	}
	
	void FadeToBlackCallBack(float newValue)
	{
		Color newColor = new Color(0, 0, 0, newValue);
		FadeToBlackBG.color = newColor;
	}
	
	/// <summary>
	/// Shared end of both fades; only a fade ending at alpha 0 deactivates the overlay, so after a
	/// fade to black it stays active and opaque.
	/// </summary>
	void FadeToBlackComplete()
	{
		isFading = false;
		if (FadeToBlackBG.color.a == 0)
		{
			FadeToBlackBG.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Re-enables every tk2dButton and SwipeElement in the scene, not only those LockUI disabled.
	/// </summary>
	public void UnlockUI()
	{
		_uiLocked = false;
		foreach (tk2dButton bt in FindObjectsOfType(typeof(tk2dButton)) as tk2dButton[])
		{
			bt.enabled = true;
		}
		foreach (SwipeElement se in FindObjectsOfType(typeof(SwipeElement)) as SwipeElement[])
		{
			se.buttonEnabled = true;
		}
	}
	
	/// <summary>
	/// Disables every button and swipe element, then re-enables those on each exception object and
	/// its children; null entries are skipped, and a null list throws in the foreach.
	/// </summary>
	public void LockUI(List<GameObject> exceptions)
	{
		_uiLocked = true;
		foreach (tk2dButton tk2dbt in FindObjectsOfType(typeof(tk2dButton)) as tk2dButton[])
		{
			tk2dbt.enabled = false;
		}
		foreach (SwipeElement se in FindObjectsOfType(typeof(SwipeElement)) as SwipeElement[])
		{
			se.buttonEnabled = false;
		}
		foreach (GameObject theException in exceptions)
		{
			if (theException == null)
			{
				continue;
			}
			foreach (tk2dButton otherTk2DButton in theException.GetComponentsInChildren<tk2dButton>())
			{
				otherTk2DButton.enabled = true;
			}
			foreach (SwipeElement se in theException.GetComponentsInChildren<SwipeElement>())
			{
				se.buttonEnabled = true;
			}
		}
	}
	
	public void ShowNav()
	{
		MainNav.gameObject.SetActive(true);
	}
	
	public void HideNav()
	{
		MainNav.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Replaces both stacks with new ones; only the displayed popup receives ClosePopup, and popups
	/// still waiting in the stacks are just dropped.
	/// </summary>
	private void ResetPopups()
	{
		_popupQueue = new Stack();
		_popupModalQueue = new Stack();
		if (_activePopup != null)
		{
			_activePopup.ClosePopup();
		}
		_activePopup = null;
		HideShadow();
	}
	
	/// <summary>
	/// Returns a z 20 less than the active popup's, or 40 less than the shadow's when none is
	/// shown. Example: a popup at z -100 gives -120. Convert.ToInt32 rounds to the nearest integer,
	/// halves to even.
	/// </summary>
	public int GetTopmostLayer()
	{
 		if (_activePopup != null)
		{
			return Convert.ToInt32(_activePopup.transform.position.z - 20);
		}
		
		return Convert.ToInt32(ShadowBG.transform.position.z - 40);
	}
	
	public void ShowShadow()
	{
		ShadowBG.gameObject.SetActive(true);
	}
	
	public void HideShadow()
	{
		ShadowBG.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// A popup whose priority is at least the active one's is pushed and shown at once. Otherwise
	/// the active popup is dequeued, the new one opened, and the old one opened again over it.
	/// Example, both non-modal: A (priority 5) shown, B (priority 2) opened; A is popped, B pushed
	/// and shown, A pushed and shown on top, and closing A reveals B.
	/// </summary>
	public void Open(Popup popup)
	{
 		if (_activePopup == null || _activePopup.priority <= popup.priority)
		{
			if (popup.IsModal)
			{
				_popupModalQueue.Push(popup);
			}
			else
			{
				_popupQueue.Push(popup);
			}
			ReplacePopup(popup);
		}
		else
		{
			Popup oldPopup = _activePopup;
			DequeuePopup(oldPopup);
			Open(popup);
			Open(oldPopup);
		}
		
		SwipeGrid.CheckForTop();
	}
	
	/// <summary>
	/// The replaced popup is only hidden; it stays in its stack and returns when the popups above
	/// it close.
	/// </summary>
	private void ReplacePopup(Popup popup)
	{
		if (_activePopup != null)
		{
			HidePopup(_activePopup);
		}
		DisplayPopup(popup);
	}
	
	/// <summary>
	/// _activePopup is assigned after BringToFront, so the new z is measured from the previous
	/// popup or the shadow, not from itself.
	/// </summary>
	private void DisplayPopup(Popup popup)
	{
		if (popup.IsModal)
		{
			ShowShadow();
		}
		
		Center(popup);
		BringToFront(popup);
		
		_activePopup = popup;
	}
	
	/// <summary>
	/// Null is ignored, so CloseActivePopup does nothing when no popup is shown; DequeuePopup then
	/// pops the top of the matching stack and shows the next popup.
	/// </summary>
	public void Close(Popup popup)
	{
		if (popup == null)
		{
			return;
		}
		
		HidePopup(popup);
		DequeuePopup(popup);

		SwipeGrid.CheckForTop();

		//Only navigate when there are no popups in the queue
		if (_queuedNavigate != null && _popupQueue.Count == 0 && _popupModalQueue.Count == 0)
		{
			NavigateTo( (TScreen)_queuedNavigate[0], (bool)_queuedNavigate[1], (string)_queuedNavigate[2]);
		}
	}
	
	public void CloseActivePopup()
	{
		Close(_activePopup);
	}
	
	/// <summary>
	/// Disables the anchor so it stops positioning the popup, then parks it at y -1000 keeping its
	/// z; the popup object itself is not destroyed.
	/// </summary>
	private void HidePopup(Popup popup)
	{
		tk2dCameraAnchor anchor = popup.gameObject.GetComponent<tk2dCameraAnchor>();
		if (anchor != null)
		{
			anchor.enabled = false;
		}
		popup.transform.position = new Vector3(0, -1000, popup.transform.position.z);
		HideShadow();
	}
	
	/// <summary>
	/// Pops one entry from the stack matching the popup's modality, using the non-modal stack when
	/// the modal one is empty, then shows the new top, modal first. If that top is the same popup
	/// pushed again, it recurses to pop it as well. Example: non-modal stack [A, B] with B on top;
	/// closing B pops B and displays A.
	/// </summary>
	private void DequeuePopup(Popup popup)
	{
		_activePopup = null;
		if (popup.IsModal && _popupModalQueue.Count > 0)
		{
			_popupModalQueue.Pop();
		}
		else if (_popupQueue.Count > 0)
		{
			_popupQueue.Pop();
		}
		
		if (_popupModalQueue.Count > 0)
		{
			Popup modalPopup = _popupModalQueue.Peek() as Popup;
			if (modalPopup == popup)
			{
				DequeuePopup(modalPopup);
			}
			else
			{
				DisplayPopup(modalPopup);
			}
		}
		else if (_popupQueue.Count > 0)
		{
			Popup newPopup = _popupQueue.Peek() as Popup;
			if (newPopup == popup)
			{
				DequeuePopup(newPopup);
			}
			else
			{
				DisplayPopup(newPopup);
			}
		}
	}
	
	/// <summary>
	/// All overloads end in the three-argument form; with no DefaultInfoPopup set, nothing is shown
	/// and the callback never runs.
	/// </summary>
	public void Say(string message)
	{
		Say(string.Empty, message);
	}
	
	public void Say(string title, string message)
	{
		Say(title, message, null);
	}
	
	public void Say(string title, string message, Callback closeCallback)
	{
		if (DefaultInfoPopup == null)
		{
			return;
		}
		Popup popup = Instantiate(DefaultInfoPopup) as Popup;
		popup.OpenPopup(title, message, closeCallback);
	}
	
	/// <summary>
	/// Adds a MiddleCenter anchor when the popup has none; either way the anchor's camera comes
	/// from a fresh tk2dCamera lookup, and it is applied at once so x and y are set before
	/// BringToFront changes z.
	/// </summary>
	private void Center(Popup popup)
	{
		tk2dCameraAnchor anchor = popup.gameObject.GetComponent<tk2dCameraAnchor>();
		
		if (anchor == null)
		{
			anchor = popup.gameObject.AddComponent<tk2dCameraAnchor>();			
			anchor.AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;						
			anchor.AnchorCamera = ActiveCamera.camera;
		}
		
		anchor.AnchorCamera = ((tk2dCamera)FindObjectOfType(typeof(tk2dCamera))).camera;			

		anchor.enabled = true;
		anchor.ForceUpdateTransform();

	}
	
	/// <summary>
	/// Keeps the x and y placed by Center and changes only z, passing the result through
	/// ToWholeVector.
	/// </summary>
	private void BringToFront(Popup popup)
	{
		int newLayer = GetTopmostLayer();
		popup.transform.position = new Vector3(
			popup.transform.position.x,
			popup.transform.position.y,
			newLayer).ToWholeVector();
	}

	/// <summary>
	/// Destroys every existing notification before placing a new copy at screen center and
	/// NotificationLayer depth; with a ScreenWidth of 1024 and a ScreenHeight of 768 it sits at
	/// (512, 384).
	/// </summary>
	public void Notify(string message)
	{
	    foreach (NotificationDisplay instance in FindObjectsOfType(typeof(NotificationDisplay)))
	    {
	        Destroy(instance.gameObject);
	    }
	    NotificationDisplay notification = (NotificationDisplay)Instantiate(NotifyTemplate);
	    notification.transform.position = new Vector3(
	        ScreenWidth/2,
			ScreenHeight/2,
	        NotificationLayer);
	    notification.Notify(message, NotificationDisplayTime, NotificationFadeTime);
	}
}
