/*
 * Lets the player choose a name with the touch screen keyboard. Opening the popup opens the
 * keyboard. Update copies the keyboard text into the name slot, shows a blinking cursor while it
 * is empty, and submits through OKTapped when the keyboard closes without being canceled. OKTapped
 * checks the name before asking the combat manager to set it. A success message refreshes the
 * battle info panel and closes the popup; a failure message shows the server's text.
 */
using UnityEngine;
using System;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Arena/Player Name Popup")]
public class PlayerNamePopup : Popup {
    /// <summary>
    /// Cursor shown while the name is empty. It is stripped from the slot text before that text
    /// seeds the keyboard.
    /// </summary>
    private const string        CURSOR_INDICATOR = "|";

    public int                  MinNameLength = 3;
    public int                  MaxNameLength = 16;
    public float                CursorRate = 1.0f;

    public tk2dButton           OKButton;
    public AudioClip            OKButtonSound;

    public tk2dTextMesh         PlayerNameSlot;
    public tk2dTextMesh         InstructionsSlot;
    public string               InvalidMessage;
    public BattleInfoPanel      BattleInfo;

    /// <summary>
    /// Time of the last cursor toggle.
    /// </summary>
    private float               _lastCursor;
    private string              _cursorText;
    /// <summary>
    /// Records that the keyboard was open, so the submit happens once, on the first frame after it
    /// closes, and then resets.
    /// </summary>
    private bool                _keyboardWasActive;
    private string              _guiTextInput;
    private TouchScreenKeyboard _keyboard;

//  virtual
    
    protected override void Awake() {
        base.Awake();
        Messenger.AddListener("SET_PLAYER_NAME_SUCCESS", OnSetNameSuccess);
        Messenger<string>.AddListener("SET_PLAYER_NAME_FAILED", OnSetNameFailed);
        OKButton.gameObject.SetActive(false);
    }
    

    protected override void OnDestroy() {
        base.OnDestroy();
        Messenger.RemoveListener("SET_PLAYER_NAME_SUCCESS", OnSetNameSuccess);
        Messenger<string>.RemoveListener("SET_PLAYER_NAME_FAILED", OnSetNameFailed);
    }


    protected override void Start() {
        base.Start();
    }


    protected override void Update() {
        base.Update();

        // Toggles every CursorRate seconds. _cursorText starts null, which is not the empty
        // string, so the first toggle shows the indicator.
        if(_lastCursor + CursorRate < Time.time) {
            _lastCursor = Time.time;
            _cursorText = (_cursorText == string.Empty) ? CURSOR_INDICATOR : string.Empty;
        }

        if(_keyboard != null) {
            if(_keyboard.active) {
                // track keyboard
                _keyboardWasActive = true;
                // Text that is empty or only the cursor character counts as empty, so the blinking
                // cursor shows.
                if(string.IsNullOrEmpty(_keyboard.text) || _keyboard.text == CURSOR_INDICATOR) {
                    PlayerNameSlot.text = _cursorText;
                } else {
                    PlayerNameSlot.text = _keyboard.text;
                }
            } else if (_keyboardWasActive && _keyboard.done) {
                _keyboardWasActive = false;
                if(!_keyboard.wasCanceled) {
                    OKTapped();
                }
            }
        }
    }


    private void OnGUI() {
    }

    
    public override void OpenPopup() {
        base.OpenPopup();
        TextboxTapped();
    }
    
    // custom
    private void OnSetNameSuccess() {
        BattleInfo.Refresh();
        ClosePopup();
        Managers.Tutorial.SendEvent("hasName", "1");
    }
    
    
    private void OnSetNameFailed(string message) {
        Managers.ScreenMgr.Say(string.Empty, message);
    }

    
    public void TextboxTapped() {
        // Seeds the keyboard with the slot text minus the cursor, so reopening keeps the typed
        // name.
        _keyboard = TouchScreenKeyboard.Open(PlayerNameSlot.text.Replace(CURSOR_INDICATOR, string.Empty));
    }
    
    
    public void OKTapped() {
        Managers.Audio.PlaySound(OKButtonSound);
        
        // enforce min and max lengths, and alphanumeric values only
        string playerName = _keyboard.text;
        Application.ExternalCall("console.log", "set name - "+playerName+" - "+_guiTextInput+" - "+string.IsNullOrEmpty(playerName)+" "+(playerName.Length < MinNameLength)+" "+(playerName.Length > MaxNameLength)+" "+!DataExtensions.IsAlphaNumeric(playerName));
        // With the default bounds, "ab" fails at 2 characters and a 17-character name also fails.
        // The popup stays open after the message.
        if(string.IsNullOrEmpty(playerName) || playerName.Length < MinNameLength || playerName.Length > MaxNameLength || !DataExtensions.IsAlphaNumeric(playerName)) {
            Managers.ScreenMgr.Say(string.Empty, InvalidMessage);
            return;
        }
        
        // The popup stays open until a success or failure message arrives. The tutorial event is
        // sent before the result is known.
        Managers.Combat.SetPlayerName(playerName);
        
        Managers.Tutorial.SendEvent("arenaNameSet", "1");
    }
}
