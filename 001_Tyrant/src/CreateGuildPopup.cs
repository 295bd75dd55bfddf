/*
 * Collects a guild name through the touch-screen keyboard, shows the typed text (or a blinking
 * cursor) in a label, validates it and asks the guild manager to create the guild. OpenPopup
 * clears the label and opens the keyboard at once. Update then polls the keyboard every frame;
 * when the keyboard closes after having been open, it either submits through OKTapped or closes
 * the popup on cancel. The result arrives as Messenger events subscribed in Awake and removed in
 * OnDestroy: MY_GUILD_UPDATED closes the popup and GUILD_NAME_FAILED shows the server's message.
 */
using System;
using Tyrant.Utils;
using UnityEngine;

public class CreateGuildPopup : Popup {
    public int MinNameLength = 3;
    public int MaxNameLength = 16;
    public float CursorRate = 1.0f;

    // Buttons
    public tk2dButton CloseButton;
    public tk2dButton OKButton;
    public AudioClip OKButtonSound;

    // Relevant text    
    public tk2dTextMesh GuildNameSlot;
    public tk2dTextMesh InstructionsSlot;
    
    public string InvalidMessage;

    private float _lastCursor = 0.0f;
    private string _cursorText;
    
    private bool   _keyboardWasActive = false;
    private string _guiTextInput;
    private const string CURSOR_INDICATOR = "|";
    private TouchScreenKeyboard _keyboard = null;

    protected override void Awake() {
        base.Awake ();
        
        Messenger.AddListener ( "MY_GUILD_UPDATED", OnSetNameSuccess );
        Messenger<string>.AddListener( "GUILD_NAME_FAILED", OnSetNameFailed );

        // Both buttons stay hidden, because confirming or cancelling the keyboard is what submits
        // or closes the popup.
        OKButton.gameObject.SetActive ( false );
        CloseButton.gameObject.SetActive ( false );
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        Messenger.RemoveListener ( "MY_GUILD_UPDATED", OnSetNameSuccess );
        Messenger<string>.RemoveListener ( "GUILD_NAME_FAILED", OnSetNameFailed );
    }
	
    protected override void Start() {
        base.Start();
    }

    protected override void Update() {
        base.Update();
        
        // Blink _cursorText at a fixed interval
        if (_lastCursor + CursorRate < Time.time) {
            _lastCursor = Time.time;
            // _cursorText starts null, so the first toggle yields "" and the glyph appears one
            // interval later; after that it alternates every CursorRate seconds.
            _cursorText = (_cursorText == "") ? CURSOR_INDICATOR : "";
        }
        
        if(_keyboard != null) {
            if(_keyboard.active) {
                _keyboardWasActive = true;
                // Text that is only the cursor glyph counts as empty, so the blink keeps showing.
                if(String.IsNullOrEmpty (_keyboard.text) || _keyboard.text == CURSOR_INDICATOR) {
                    GuildNameSlot.text = _cursorText;
                } else {
                    GuildNameSlot.text = _keyboard.text;
                }
            } else if(_keyboardWasActive && _keyboard.done) {
                _keyboardWasActive = false;
                if(!_keyboard.wasCanceled) {
                    OKTapped ();
                } else {
                    ClosePopup ();
                }
            }
        }
    }
    
    void OnGUI() {
    }
    
    public override void OpenPopup( )
    {
        GuildNameSlot.text = string.Empty;

        base.OpenPopup();

        TextboxTapped ();
    }

    private void OnSetNameSuccess()
    {
        ClosePopup();
    }
    private void OnSetNameFailed ( string message )
    {
        Managers.ScreenMgr.Say ( string.Empty, message );
    }

    public void TextboxTapped()
    {
        // The cursor glyph is stripped so it never ends up in the keyboard text. When called from
        // OpenPopup the label is empty, so the keyboard opens blank.
        _keyboard = TouchScreenKeyboard.Open ( GuildNameSlot.text.Replace ( CURSOR_INDICATOR,string.Empty ) );     
    }
    
    public void OKTapped()
    {
        Managers.Audio.PlaySound(OKButtonSound);
        string    guildName = _keyboard.text;

        Application.ExternalCall ( "console.log", "create guild - " + guildName + " - " + _guiTextInput + " - " + String.IsNullOrEmpty ( guildName ) + " " + ( guildName.Length < MinNameLength ) + " " + ( guildName.Length > MaxNameLength ) + " " + ( !guildName.IsAlphaNumeric ( ) ) );
        
        // Check to see if the name is valid
        if(String.IsNullOrEmpty(guildName) || guildName.Length < MinNameLength || guildName.Length > MaxNameLength || !guildName.IsAlphaNumeric()) {
            // Reached when the name is empty, outside MinNameLength..MaxNameLength, or fails
            // IsAlphaNumeric. With the defaults of 3 and 16, "ab" or a 17-character name is
            // rejected.
            Managers.ScreenMgr.Say(string.Empty, InvalidMessage);
            return;
        }

        // The result comes back later through the MY_GUILD_UPDATED or GUILD_NAME_FAILED listeners.
        Managers.Guild.createGuild(guildName);
    }

}
