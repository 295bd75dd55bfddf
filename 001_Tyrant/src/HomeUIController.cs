/*
 * Drives the home screen, which slides between a home view and a deck-editing view that includes
 * the inventory. Start records both panels' positions and works out hidden positions one screen
 * width to the left. It opens the edit view when the screen was entered with an edit parameter.
 * Edits are saved through Managers.Deck on commit, on a deck swap, or when leaving the screen in
 * edit mode with a commander set. The controller also toggles the music and sound settings and
 * keeps their button sprites in step.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Tyrant/Home/Home UI Controller")]
public class HomeUIController : MonoBehaviour 
{
    public InventoryPanel Inventory;
    public DeckPanel Deck;

    public tk2dSprite EditCommander;

    public Popup DeckSelectPopup;
    public Transform HomeView;
    public Popup newsPopup;

    public AudioClip SwapDeckSound;
    public tk2dSprite MusicSettingButton;
    public tk2dSprite SoundSettingButton;
    public AudioClip ButtonTapSound;

    protected Vector3 _origHomePos;
    protected Vector3 _origInventoryPos;
    protected Vector3 _homeHiddenPos;
    protected Vector3 _inventoryHiddenPos;
    private float _slideSpeed = 0.3f;

    //
    // MonoBehaviour methods
    //

    void Awake()
    {
        // Subscribed here and removed again in OnDestroy.
        Messenger.AddListener( "DECK_UPDATED", OnDeckUpdated );
        Messenger<int>.AddListener( "DECK_SWAPPED", OnDeckSwapped );
        Messenger.AddListener( "SCREEN_NAVIGATING_AWAY", OnScreenNavigatingAway );
    }
    
    void Start()
    {
        _origHomePos = HomeView.position;
        _origInventoryPos = Inventory.transform.position;
        // The hidden x is the negative screen width, with y and z kept, so a hidden panel sits off
        // the left edge.
        _homeHiddenPos = new Vector3( -Managers.ScreenMgr.ActiveCamera.ScreenExtents.width, _origHomePos.y, _origHomePos.z );
        _inventoryHiddenPos = new Vector3( -Managers.ScreenMgr.ActiveCamera.ScreenExtents.width, _origInventoryPos.y, _origInventoryPos.z );

            // The panel about to slide in starts from its hidden spot so its slide can be seen;
            // the Show call moves the other panel away.
            if (Managers.ScreenMgr.ScreenParams.ContainsKey ("edit")) {
                    Inventory.transform.position = _inventoryHiddenPos;
                    ShowEditView ();
            } else {
                HomeView.position = _homeHiddenPos;
                ShowHomeView ();
            }
        
        if(Managers.News.isNew)
        {
            newsPopup.OpenPopup();
        }
        
        Managers.Tutorial.SendEvent("inCombat", "0");

        RefreshSettingState();
    }
    
    void OnDestroy()
    {
        Messenger.RemoveListener( "DECK_UPDATED", OnDeckUpdated );
        Messenger<int>.RemoveListener( "DECK_SWAPPED", OnDeckSwapped );
        Messenger.RemoveListener( "SCREEN_NAVIGATING_AWAY", OnScreenNavigatingAway );
    }

    //
    // Event handlers
    //
    
    private void OnScreenNavigatingAway()
    {
        // Unsaved edits are pushed before the screen changes, but only once a commander has been
        // chosen.
        if( Deck.Mode == TDeckMode.Edit &&
            Deck.CommanderID > 0 )
        {
            Managers.Deck.SetDeckCards( Deck.DeckID, Deck.CommanderID, Deck.Cards, true );
        }
    }
    
    private void OnDeckUpdated()
    {
    }

    private void OnDeckSwapped( int deckID )
    {
        Deck.SetDeck( deckID );
        Inventory.Refresh();

        // A deck without a commander is not made active; the player is sent to edit it instead.
        if( Deck.CommanderID > 0 ) {
            Managers.Deck.SetActiveDeck( Deck.DeckID );
        }else{
            ShowEditView();
        }
    }

    //
    // UI Interface
    //
    
    public void ShowHomeView()
    {
        Deck.SetMode( TDeckMode.Home );
        // Inventory gestures are enabled only in the edit view.
        Inventory.DisableGestures = true;
        Slide( HomeView.gameObject, _origHomePos );
        Slide( Inventory.gameObject, _inventoryHiddenPos );
        Managers.Tutorial.SendEvent("nav", "home");
    }

    public void ShowEditView()
    {
        Deck.SetMode( TDeckMode.Edit );
        Inventory.DisableGestures = false;
        Inventory.Refresh();
        Slide( Inventory.gameObject, _origInventoryPos );
        Slide( HomeView.gameObject, _homeHiddenPos );
        Managers.Tutorial.SendEvent("nav", "deck");
    }
    
    public void SwapDeckTapped()
    {
        Managers.Audio.PlaySound( SwapDeckSound );
        if( Deck.Mode == TDeckMode.Edit &&
            Deck.CommanderID > 0 )
        {
            Managers.Deck.SetDeckCards( Deck.DeckID, Deck.CommanderID, Deck.Cards, true );
        }
        DeckSelectPopup.OpenPopup();
    }
    
    public void EditDeckTapped()
    {
        ShowEditView();
    }

    public void CommitDeckTapped()
    {
        // Saving needs a commander and at least one card; otherwise a message appears and the edit
        // view stays open.
        if( Deck.CommanderID == 0 ||
            Deck.Cards.Count == 0 )
        {
            Managers.ScreenMgr.Say( "Edit Deck", "You must add a commander and at least 1 assault or structure card to your deck before it can be saved!" );
            return;
        }
        
        Managers.Deck.SetDeckCards( Deck.DeckID, Deck.CommanderID, Deck.Cards, true );
        
        ShowHomeView();
    }

    /// <summary>
    /// Tweens only local x, over 0.3 s with a spring ease; the y and z of the target are not
    /// applied.
    /// </summary>
    private void Slide( GameObject slidee, Vector3 to )
    {
        Hashtable args = new Hashtable();
        args.Add( "x", to.x );
        args.Add( "time", _slideSpeed );
        args.Add( "easetype", "spring" );
        args.Add( "isLocal", true );
        iTween.MoveTo( slidee, args );
    }

    public void OnEditCommander(){
        Managers.Audio.PlaySound(SwapDeckSound);
        Managers.ScreenMgr.NavigateTo(TScreen.Commander);
    }
    
    public void MusicSettingTapped()
    {
        Managers.Audio.PlaySound( ButtonTapSound );
        // Flips the stored setting first, so the button and the notice below both show the new
        // value.
        Managers.Player.MusicSetting = !Managers.Player.MusicSetting;
        
        RefreshSettingState();
        
        Managers.ScreenMgr.Notify("Music " + (Managers.Player.MusicSetting ? "Enabled" : "Disabled"));
    }
    
    public void SoundSettingTapped()
    {
        Managers.Audio.PlaySound( ButtonTapSound );
        Managers.Player.SoundSetting = !Managers.Player.SoundSetting;
        
        RefreshSettingState();
        
        Managers.ScreenMgr.Notify("Sound " + (Managers.Player.SoundSetting ? "Enabled" : "Disabled"));
    }
    
    private void RefreshSettingState()
    {
        // Sprite names are built from the settings, for example button_music_on or
        // button_sound_off.
        string newMusicStateStr = "button_music_" + (Managers.Player.MusicSetting ? "on" : "off");
        string newSoundStateStr = "button_sound_" + (Managers.Player.SoundSetting ? "on" : "off");
        MusicSettingButton.spriteId = MusicSettingButton.GetSpriteIdByName( newMusicStateStr );
        SoundSettingButton.spriteId = SoundSettingButton.GetSpriteIdByName( newSoundStateStr );
    }
    
}
