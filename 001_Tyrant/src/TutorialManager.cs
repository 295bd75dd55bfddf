/*
 * Runs a step-by-step onboarding sequence over the game's screens. Once that sequence is off, it
 * runs one-off guides that game events trigger. Startup starts a coroutine that loads tutorial and
 * guide definitions from static data. Only after that load does the manager subscribe to screen
 * and setting messages and mark itself Started. Game code reports actions through SendEvent, which
 * marks matching requirement flags and then calls UpdateTutorial to advance a tutorial or step and
 * redraw the popup, arrow, drag prompt and highlights. The shown prompts and any TutorialException
 * objects go to LockUI as its list of exceptions.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Data;
using Tyrant.Utils;

public class TutorialManager : GameManager
{
    /// <summary>
    /// These are prefabs. Startup instantiates one copy of each into the private fields below and
    /// keeps those copies across scene loads.
    /// </summary>
    public TutorialMessage MessagePopup;
    public TutorialDragPrompt DragPrompt;
    public TutorialArrowPrompt ArrowPrompt;
    /// <summary>
    /// True while the tutorial sequence is off. OnPlayerSettingUpdated sets it from ForceDisabled
    /// or a negative TutorialSetting. While it is set, SendEvent routes events to guides instead.
    /// </summary>
    public bool Disabled;
	/// <summary>
	/// Shutdown sets this once the sequence has moved past its first step. OnPlayerSettingUpdated
	/// then keeps Disabled on whatever the setting says.
	/// </summary>
	public bool ForceDisabled;

    private List<Guide> _guides;
    private StaticDataProvider<Guide,GuideMapper> _guideDS;
    /// <summary>
    /// The active guide, or null when there is none. When it is set, getStep reads the guide's
    /// steps instead of the tutorial's.
    /// </summary>
    private Guide _currentGuide;
	
    private List<Tutorial> _tutorials;
    private StaticDataProvider<Tutorial,TutorialMapper> _tutorialDS;
    /// <summary>
    /// Mirrors Managers.Player.TutorialSetting. OnDataLoaded copies the setting here, so the index
    /// can be negative: -1 after completion, -2 when skipped past the first mission.
    /// </summary>
    private int _tutorialIndex = 0;

    private TutorialMessage _messagePopup;
    private TutorialDragPrompt _dragPrompt;
    private TutorialArrowPrompt _arrowPrompt;
    /// <summary>
    /// RefreshElements resets this. RefreshArrow or RefreshDrag sets it when a prompt cannot find
    /// its target.
    /// </summary>
    private bool _elementsNotFound;

    /// <summary>
    /// Objects left out of the UI lock. Each RefreshElements call builds this list anew.
    /// </summary>
    private List<GameObject> _exceptions;

    /// <summary>
    /// Shared by tutorials and guides. Moving to a new tutorial or starting a guide sets it back to
    /// 0.
    /// </summary>
    private int _stepIndex = 0;

    public Tutorial CurrentTutorial
    {
        get { 
			// The index can be negative (copied from a negative setting) or equal to Count (after
			// GotoNextTutorial passes the last tutorial). Both cases give null.
			return (_tutorialIndex >= _tutorials.Count || _tutorialIndex < 0) ? null : _tutorials[_tutorialIndex];
		}
    }

    public bool InTutorial
    {
        get { return !Disabled && _currentGuide == null; }
    }

    public bool FirstStepActive
    {
        get { return (_tutorialIndex == 0 && _stepIndex == 0); }
    }

    /// <summary>
    /// A guide takes precedence over the tutorial. An index past the end gives null, but a negative
    /// index is not checked here.
    /// </summary>
    public TutorialStep getStep(int index)
    {
        if(_currentGuide) {
            if(index < _currentGuide.Steps.Count)
                return _currentGuide.Steps[index];
            else
                return null;
        }
        if(CurrentTutorial == null)
            return null;

        if(index < CurrentTutorial.Steps.Count)
            return CurrentTutorial.Steps[index];
        else
            return null;
    }

    public TutorialStep CurrentStep
    {
        get { return getStep(_stepIndex); }
    }

    public TutorialStep NextStep
    {
        get { return getStep(_stepIndex + 1); }
    }

    public Tutorial NextTutorial
    {
        get {
            if(_tutorialIndex+1 < _tutorials.Count)
                return _tutorials[_tutorialIndex+1];
            else
                return null;
        }
    }

    public bool HasMessagePending
    {
        get {
            // Nothing counts as pending until the step's prerequisites are met, nor a tutorial's
            // step once the tutorials are off (skipped from a message), which no one confirms.
            if(CurrentStep == null || !CurrentStep.PreReqSatisfied || (Disabled && !_currentGuide))
                return false;

            return (CurrentStep.MessageConfirmRequired && !CurrentStep.MessageConfirmed);
        }
    }

    /// <summary>
    /// Passing the last tutorial makes this true. The index then equals Count, so CurrentTutorial
    /// is null (which counts as satisfied), and NextStep, NextTutorial and the pending message all
    /// come out null or false.
    /// </summary>
    public bool AllTutorialsComplete
    {
        get {
            return (
                IsTutorialSatisfied(CurrentTutorial) &&
                this.NextStep == null &&
                this.NextTutorial == null &&
                !this.HasMessagePending);
        }
    }

    public override void Startup()
    {
        // The null checks stop a second Startup from making duplicates. The popup must exist
        // before ClearElements, which calls ClosePopup on it with no null check.
        if (_messagePopup == null) {
            _messagePopup = (TutorialMessage)Instantiate(MessagePopup);
            DontDestroyOnLoad(_messagePopup.gameObject);
        }

        if (_arrowPrompt == null) {
            _arrowPrompt = (TutorialArrowPrompt)Instantiate(ArrowPrompt);
            DontDestroyOnLoad(_arrowPrompt.gameObject);
        }
        if (_dragPrompt == null) {
            _dragPrompt = (TutorialDragPrompt)Instantiate(DragPrompt);
            DontDestroyOnLoad(_dragPrompt.gameObject);
        }

        ClearElements();

        // Until OnDataLoaded runs, the status is not Started, so SendEvent drops every event.
        StartCoroutine(LoadData(Managers.Data.TutorialData, OnDataLoaded));
    }

    public override void Shutdown()
    {
        Messenger.RemoveListener("SCREEN_LOADED", OnScreenLoaded);
        Messenger.RemoveListener("SCREEN_NAVIGATING_AWAY", OnScreenNavigatingAway);
        Messenger.RemoveListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);

        // Past the first step of the first tutorial, shutting down turns tutorials off through
        // ForceDisabled, which OnPlayerSettingUpdated never clears.
        if(!FirstStepActive) {
            Debug.Log("force disabling tutorials");
            ForceDisabled = true;
            Disabled = true;
        }

        ClearElements();

        _status = TManagerStatus.Shutdown;
    }

    private IEnumerator LoadData(string tutorialData, Callback callback)
    {
        Debug.Log("tutorial data starting to load...");

        // Waits one frame before the data is parsed.
        yield return null;

        // tutorial data

        // initialize data
        _tutorialDS = new StaticDataProvider<Tutorial, TutorialMapper>(tutorialData);

        // fetch results into data structures        
        _tutorials = _tutorialDS.SelectAll();
        // A null result becomes an empty list, so later Count checks and loops need no null test.
        if (_tutorials == null)
            _tutorials = new List<Tutorial>();

        // guides

        // initialize data
        _guideDS = new StaticDataProvider<Guide, GuideMapper>(tutorialData);

        // fetch results into data structures        
        _guides = _guideDS.SelectAll();
        if (_guides == null)
            _guides = new List<Guide>();


        yield return null;

        // lets go
        callback();
    }

    private void OnDataLoaded()
    {
        Debug.Log("tutorials loaded");
        // A negative saved setting leaves CurrentTutorial null.
        _tutorialIndex = Managers.Player.TutorialSetting;

        _stepIndex = 0;

        Messenger.AddListener("SCREEN_LOADED", OnScreenLoaded);
        Messenger.AddListener("SCREEN_NAVIGATING_AWAY", OnScreenNavigatingAway);
        Messenger.AddListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);

        // Applies the setting at once, so Disabled is correct before the first screen event
        // arrives.
        OnPlayerSettingUpdated();

        // A player who has completed a mission while tutorials are still on has them switched off
        // here with the value -2.
        if (!Disabled && Managers.Player.MaxMissionCompleted >= 1 && Managers.Player.TutorialSetting >= 0) {
            Debug.Log("disabling tutorials. past first mission");
            Managers.Player.TutorialSetting = -2;
            Disabled = true;
        }

        _status = TManagerStatus.Started;
    }

    private void OnScreenNavigatingAway()
    {
        ClearElements();
    }

    private void OnScreenLoaded()
    {
        if (CurrentTutorial != null && CurrentStep != null) {
           Debug.Log("tutorial screen loaded. refreshing UI for tutorial " + CurrentTutorial.ID + ", step " + CurrentStep.ID);
        }
        UpdateTutorial();
    }

    private void OnPlayerSettingUpdated()
    {
        // Logs only when tutorials go from on to off.
        if (!Disabled && Managers.Player.TutorialSetting < 0) {
            Managers.Analytics.LogEvent("tutorialDisabled");
        }
		Disabled = ForceDisabled || Managers.Player.TutorialSetting < 0;

        // With no guide running, turning tutorials off removes every prompt and unlocks the UI.
        if (Disabled && !_currentGuide) {
            ClearElements();
            Managers.ScreenMgr.UnlockUI();
        }
    }

    /// <summary>
    /// Null counts as satisfied, which lets an exhausted list read as done. A tutorial whose
    /// Completion list is empty also counts as satisfied, so the next update skips it.
    /// </summary>
    protected bool IsTutorialSatisfied(Tutorial tutorial)
    {
        if (tutorial == null)
            return true;

        foreach (var flaq in tutorial.Completion) {
            if (!flaq.Satisfied)
                return false;
        }
        return true;
    }


    /// <summary>
    /// Null gives false, so UpdateTutorial never steps past the last step through this check. An
    /// empty Requirements list gives true.
    /// </summary>
    protected bool IsNextStepSatisfied(TutorialStep step)
    {
        if (step == null)
            return false;

        foreach (var flaq in step.Requirements) {
            if (!flaq.Satisfied)
                return false;
        }
        return true;
    }

    /// <summary>
    /// A step that needs no confirmation is done at once. Its tutorial then moves on as soon as the
    /// next step's requirements hold.
    /// </summary>
    protected bool IsCurrentStepSatisfied(TutorialStep step)
    {
        if (step == null)
            return true;

        if (step.MessageConfirmRequired)
            return step.MessageConfirmed;
        else
            return true;
    }

    protected void GotoNextTutorial()
    {
        ClearElements();

        // The guard lets the index reach Count, one past the last tutorial, and the new value is
        // saved. For example, with 3 tutorials at index 2, this moves to 3 and saves 3.
        if (_tutorialIndex < _tutorials.Count) {
            _tutorialIndex++;
            _stepIndex = 0;
            Managers.Player.TutorialSetting = _tutorialIndex;
            LogAnalytics();
        }
    }

    protected void GotoNextStep()
    {
        ClearElements();
        // On the last step nothing moves; only the tutorial's completion flags can move it on.
        if (NextStep != null) {
            _stepIndex++;
            LogAnalytics();
        }
    }

    protected void GotoNextGuideStep()
    {
        ClearElements();
        if (NextStep != null) {
            _stepIndex++;
            LogGuideAnalytics();
        }
        else {
            _currentGuide = null;
            Managers.ScreenMgr.UnlockUI();
        }
    }

    protected void LogAnalytics()
    {
        if (CurrentTutorial != null && CurrentStep != null) {
            Managers.Analytics.LogEvent("tutorial", "tutorial_id".WithParamVal(CurrentTutorial.ID.ToString()).AndParam("step_id",CurrentStep.ID.ToString()));
            Managers.Analytics.logCortexEvent ("tutorial", CurrentTutorial.ID.ToString(), CurrentStep.ID.ToString());
        }
    }

    protected void LogGuideAnalytics()
    {
        // CurrentStep must not be null here, since its ID is read directly.
        if (_currentGuide) {
            Managers.Analytics.LogEvent("guide", "guide_id".WithParamVal(_currentGuide.ID.ToString()).AndParam("step_id",CurrentStep.ID.ToString()));
            Managers.Analytics.logCortexEvent ("guide", _currentGuide.ID.ToString (), CurrentStep.ID.ToString ());
        }
    }
    
    /// <summary>
    /// Moves on at most once per call: a satisfied tutorial goes to the next tutorial, otherwise
    /// the step advances if the current step is confirmed and the next step's requirements hold.
    /// While tutorials are off, it only redraws an active guide.
    /// </summary>
    public void UpdateTutorial()
    {
        if (Disabled) {
            if (_currentGuide)
                RefreshElements();
            return;
        }

        if (IsTutorialSatisfied(CurrentTutorial)) {
            GotoNextTutorial();
        }
        else if (IsCurrentStepSatisfied(CurrentStep) && IsNextStepSatisfied(NextStep)) {
            GotoNextStep();
        }

        // Finishing all tutorials saves -1, which keeps them off on later loads. It also clears
        // the prompts, unlocks the UI and reports completion events.
        if (AllTutorialsComplete) {
            Disabled = true;
            Managers.Player.TutorialSetting = -1;
            ClearElements();

            Managers.ScreenMgr.UnlockUI();
            Managers.Analytics.SendSimpleAdXEvent("first_tutorial_end",string.Empty,string.Empty);
            Fiksu.UploadRegistrationEvent(string.Empty);
        }
        else
            RefreshElements();
    }

    public void RepositionMessage(tk2dBaseSprite.Anchor anchorPos, Vector2 offset)
    {
        _messagePopup.Reposition(anchorPos, offset);
    }

    /// <summary>
    /// A message shows when it has text and it either needs no confirmation or has not been
    /// confirmed yet.
    /// </summary>
    protected bool StepHasActiveMessage(TutorialStep step)
    {
        if (step == null)
            return false;

        return (!string.IsNullOrEmpty(CurrentStep.Message) && (!CurrentStep.MessageConfirmRequired || !CurrentStep.MessageConfirmed));
    }

    protected void RefreshMessage(TutorialStep step)
    {
        if (StepHasActiveMessage(step)) {
            // The third argument passes whether a guide is active. The open popup joins the
            // exceptions for LockUI.
            _messagePopup.OpenPopup(step.Message, step.MessageConfirmRequired, _currentGuide != null);
            _exceptions.Add(_messagePopup.gameObject);
        }
        else {
            _messagePopup.ClosePopup();
        }
    }
    
    protected void RefreshArrow(TutorialStep step)
    {
        // Only the first arrow of a step is used. An arrow without a target is drawn here, while
        // one with a target is left to RefreshDrag, so at most one of the two prompts is active.
        if (step.Arrows.Count == 0) {
            _arrowPrompt.gameObject.SetActive(false);
            return;
        }

        TutorialArrow arrow = CurrentStep.Arrows[0];
        if (!arrow.HasTarget) {
            
            bool success = _arrowPrompt.Prompt(arrow.ID);
            _arrowPrompt.gameObject.SetActive(success);
            
            if (!success) {
                Debug.LogWarning("arrow not found: "+arrow.ID);
                _elementsNotFound = true;
            }
            else {
                // The arrow's origin object is exempted from the lock.
                _exceptions.Add(_arrowPrompt.Origin.gameObject);
            }
        }
        else {
            _arrowPrompt.gameObject.SetActive(false);
        }
    }
    
    protected void RefreshDrag(TutorialStep step)
    {
        if (step.Arrows.Count == 0) {
            _dragPrompt.gameObject.SetActive(false);
            return;
        }

        TutorialArrow arrow = step.Arrows[0];
        if (arrow.HasTarget) {
            
            // A targeted arrow becomes a drag prompt from its ID to its TargetID. If either cannot
            // be found, the flag makes RefreshElements clear everything.
            bool success = _dragPrompt.Prompt(arrow.ID, arrow.TargetID);
            _dragPrompt.gameObject.SetActive(success);
            
            if (!success) {
                _elementsNotFound = true;
            }
        }
        else {
            _dragPrompt.gameObject.SetActive(false);
        }
    }
    
    protected void RefreshHighlights(TutorialStep step)
    {
        // When no message is pending, all highlights are cleared first. A step that needs a
        // confirmation, or a null step, then shows none.
        if (!HasMessagePending) {
            Messenger.Broadcast("TUTORIAL_DESELECT_ALL");
            if (step == null || step.MessageConfirmRequired)
                return;
        }

        // One broadcast is sent for each highlight ID.
        foreach (var highlight in step.Highlights) {
            Messenger<string>.Broadcast("TUTORIAL_HIGHLIGHT_ELEMENT", highlight.ID);
        }
    }

    protected void RefreshElements()
    {
        // With no step to show, the UI is unlocked and nothing is drawn.
        if ((_currentGuide == null && CurrentTutorial == null) || CurrentStep == null) {
            Debug.LogWarning("no active tutorial or step");
            Managers.ScreenMgr.UnlockUI();
            return;
        }

        _exceptions = new List<GameObject>();
        _elementsNotFound = false;

        // In the first tutorial, elements wait until the step's prerequisites are satisfied.
        // Guides and later tutorials show them at once.
        if (_currentGuide || _tutorialIndex > 0 || (_tutorialIndex == 0 && CurrentStep.PreReqSatisfied)) {
            RefreshMessage(CurrentStep);
            RefreshArrow(CurrentStep);
            RefreshDrag(CurrentStep);
            RefreshHighlights(CurrentStep);
        }

        // A missing target clears everything and unlocks the UI, rather than locking a screen that
        // shows no usable prompt.
        if (_elementsNotFound) {
            Debug.LogWarning("elements not found for " + (_currentGuide ? "guide " + _currentGuide.ID : "tutorial " + CurrentTutorial.ID) + ", step " + CurrentStep.ID);
            Managers.ScreenMgr.UnlockUI();
            ClearElements();
            return;
        }

        // Scene-placed exceptions are added last, just before the lock.
        AddExceptionOverrides();
        Managers.ScreenMgr.LockUI(_exceptions);
    }

    protected void ClearElements()
    {
        if (_dragPrompt != null && _dragPrompt.gameObject != null) {
            // Unparenting puts each prompt back at the root, where DontDestroyOnLoad keeps it
            // alive. Left under a screen object, it would be destroyed along with that object.
            _dragPrompt.transform.parent = null;
            _dragPrompt.gameObject.SetActive(false);
        }

        if (_arrowPrompt != null && _arrowPrompt.gameObject != null) {
            _arrowPrompt.transform.parent = null;
            _arrowPrompt.gameObject.SetActive(false);
        }

        _messagePopup.ClosePopup();
        Messenger.Broadcast("TUTORIAL_DESELECT_ALL");
    }

    protected void AddExceptionOverrides()
    {
        // Adds every active TutorialException in the loaded scenes.
        foreach (TutorialException e in GameObject.FindObjectsOfType(typeof(TutorialException)) as TutorialException[]) {
            _exceptions.Add(e.gameObject);
        }
    }

    protected bool isGuideComplete(int guide)
    {
        // Completion is stored in PlayerPrefs under "guide." plus the ID (for example "guide.4")
        // with the value 1, so each guide triggers at most once while that key is kept.
        if (PlayerPrefs.GetInt("guide." + guide, 0) == 1)
            return true;

        return false;
    }
    
    protected void setGuideComplete(int guide)
    {
        PlayerPrefs.SetInt("guide." + guide, 1);
    }

	/// <summary>
    /// Sends an event that will trip (or not) currenet messages and arrows. Ex.
    /// Event("DashUpgradeClicked");
    /// Event("ShopClose");
    /// </summary>
    public void SendEvent(string id)
    {
        SendEvent(id, string.Empty, string.Empty, string.Empty);
    }
    
    /// <summary>
    /// Sends an event that will trip (or not) currenet messages and arrows. Ex.
    /// Event("DashUpgradeClicked", "8"); //8 being the id of the item purchased
    /// </summary>
    public void SendEvent(string id, string val)
    {
        SendEvent(id, string.Empty, val, string.Empty);
    }
    
    /// <summary>
    /// Sends an event that will trip (or not) currenet messages and arrows. Ex.
    /// Event("DashUpgradeClicked", "id", "8"); //8 being the id of the item purchased
    /// </summary>
    public void SendEvent(string id, string key, string val)
    {
       SendEvent(id, key, val, string.Empty);
    }

    /// <summary>
    /// Sends an event that will trip (or not) currenet messages and arrows. Ex.
    /// Event("DashUpgradeClicked", "id", "8"); //8 being the id of the item purchased
    /// Event("DashUpgradeClicked", "id", "1", "popup_missingItem"); // trigger this event to enable popup
    /// </summary>
    public void SendEvent(string id, string key, string val, string popup)
    {
        // Events that arrive before loading finishes or after Shutdown are dropped.
        if(_status != TManagerStatus.Started)
            return;

        // Requirements are matched against this flag with Equals.
        var flaq = new TutorialFlaqReq{ID = id, Key=key, Value=val, Popup=popup};
		if (Disabled) {
            if (_currentGuide) {
                // process nextStep, complete previous step
                if (NextStep != null) {
                    foreach (var item in NextStep.Requirements) {
                        // Only unmet items are tested, so a requirement met by an earlier event
                        // stays met.
                        if (!item.Satisfied)
                            item.Satisfied = item.Equals(flaq);
                    }
                }
    
                // As in a tutorial, the guide moves on once the current step is confirmed and the
                // next step's requirements are met; on the last step the confirmation ends it.
                if (IsCurrentStepSatisfied(CurrentStep) && (NextStep == null || IsNextStepSatisfied(NextStep)))
                    GotoNextGuideStep();
            }
            else {
                // process guides
                bool match;
                // A guide matches when it is not yet complete and every one of its triggers equals
                // this one event. An empty trigger list matches any event. The first match in list
                // order starts at step 0 and is marked complete right away.
                foreach (var guide in _guides) {
                    match = true;
                    foreach (var item in guide.Triggers) {
                        if (isGuideComplete(guide.ID))
                            match = false;
                        else if (!item.Equals(flaq))
                            match = false;
                    }
                    if (match) {
                        _currentGuide = guide;
                        _stepIndex = 0;
                        setGuideComplete(guide.ID);
                        break;
                    }
                }
            }
            // Redraws the guide, or just returns when no guide is active.
            UpdateTutorial();
			return;
		}

        // One event can satisfy completion flags, next-step requirements and current-step
        // requirements at once. The current step's requirements are tested only while its
        // PreReqSatisfied is false.
        if (CurrentTutorial != null) {
            // process tutorial completion
            foreach (var item in CurrentTutorial.Completion) {
                if (!item.Satisfied)
                    item.Satisfied = item.Equals(flaq);
            }

            // process nextStep, complete previous step
            if (NextStep != null) {
                foreach (var item in NextStep.Requirements) {
                    if (!item.Satisfied)
                        item.Satisfied = item.Equals(flaq);
                }
            }

            // process currentStep
            if (CurrentStep != null && !CurrentStep.PreReqSatisfied) {
                foreach (var item in CurrentStep.Requirements) {
                    if (!item.Satisfied)
                        item.Satisfied = item.Equals(flaq);
                }
            }
        } 

        UpdateTutorial();
    }

    public void ConfirmMessage()
    {
        // CurrentStep must not be null. The "confirm" event then runs an update and can also meet
        // any requirement that waits on it.
        CurrentStep.MessageConfirmed = true;
        SendEvent("confirm");
    }
}
