/*
 * One commander slot in a faction row. SetCommander shows the portrait, level and lock state for a
 * blueprint. The background switches between selected and empty sprites depending on whether the
 * slot's card is the current deck commander, and that is checked again on every DECK_UPDATED
 * message. Tapping an unlocked slot hands the blueprint to the owning old_CommandersBox.
 */
using UnityEngine;
using Tyrant.Data;

public class old_CommanderSlot : MonoBehaviour
{
    /// <summary>
    /// Compared with the deck commander's ID; set to 0 when the slot is empty.
    /// </summary>
    private int _cardID;

    public tk2dSprite portrait;

    public string SelectedSpriteName;
    public string EmptySpriteName;
    public string LockedSpriteName;

    public old_CommandersBox mainPanel;
    public tk2dSprite lockImage;
    public LevelIndicator levelIndicator;

    protected Blueprint _commander;
    protected tk2dSprite _background;

    private void Awake()
    {
        // The background is the sprite on this same object, swapped by Select, Deselect and
        // ShowLocked.
        _background = GetComponent<tk2dSprite>();
    }

    private void Start()
    {
        Messenger.AddListener("DECK_UPDATED", OnDeckUpdated);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener("DECK_UPDATED", OnDeckUpdated);
    }

    public void SetCommander(Blueprint commander, bool updateDeck = true)
    {
        _commander  = commander;

        var current_commander = Managers.Deck.GetCommanderLevel(_commander.card);
        
        // A level of 0 means the commander is not owned, so the base card from the card manager is
        // used instead.
        if (current_commander.Level == 0)
        {
            current_commander = Managers.Card.GetCardByID(_commander.card);
        }

        // _cardID is the ID of the card GetCommanderLevel returned when the level is above 0,
        // otherwise the ID of the blueprint's card.
        _cardID     = current_commander.ID;
        
        var level = Managers.Deck.GetCommanderLevel(_commander.card).Level;

        if (level > 0)
        {
            portrait.color = new Color(1f, 1f, 1f, 1f);

            // A level of 2 with TotalUpgrades 3 calls SetLevel(2, 4).
            levelIndicator.SetLevel(level, current_commander.TotalUpgrades + 1);
            lockImage.gameObject.SetActive(false);
        }
        else
        {
            // Unowned commanders are drawn at 35% opacity and leave the level indicator untouched.
            portrait.color = new Color(1f, 1f, 1f, 0.35f);

            // The lock appears only when the card's rarity exceeds the player's
            // CommanderUnlockRarity: rarity 3 against an unlock rarity of 2 is locked, and rarity
            // 2 is not.
            if (current_commander.Rarity <= Managers.Player.CommanderUnlockRarity)    
            {
                lockImage.gameObject.SetActive(false);
            }
            else
            {
                lockImage.gameObject.SetActive(true);
            }
        }

        portrait.gameObject.SetActive(true);
        Managers.Sprite.SwapSprite(portrait, TSprite.Card, current_commander.Picture);

        // Sets the selection state at once instead of waiting for the next DECK_UPDATED.
        OnDeckUpdated();
    }

	public void SetEmpty()
    {
        _commander = null;
        // With _cardID at 0, a later DECK_UPDATED selects this slot only if the deck commander's
        // ID is 0.
        _cardID = 0;
        portrait.gameObject.SetActive(false);
        Deselect();
    }

    private void OnDeckUpdated()
    {
        if (Managers.Deck.CurrentDeckCommander.ID == _cardID)
        {
            Select();
        }
        else
        {
            Deselect();
        }
    }

    public void Select()
    {
        Managers.Sprite.SwapSprite(_background, TSprite.UI, SelectedSpriteName);
    }

    public void Deselect()
    {
        Managers.Sprite.SwapSprite(_background, TSprite.UI, EmptySpriteName);
    }

    public void ShowLocked()
    {
        portrait.gameObject.SetActive(false);
        Managers.Sprite.SwapSprite(_background, TSprite.UI, LockedSpriteName);
    }

    public void Tapped()
    {
        // An empty slot does nothing.
        if (_commander == null)
        {
            return;
        }

        // The lock state is read from lockImage's active flag, as SetCommander left it.
        if (lockImage.gameObject.activeSelf)
        {
            Managers.ScreenMgr.Say("Commander", "This Commander is currently locked.");
        }
        else
        {
            mainPanel.ShowCommander(_commander);
        }
    }
}
