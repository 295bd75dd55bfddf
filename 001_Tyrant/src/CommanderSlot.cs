using UnityEngine;

/// <summary>
/// Commander slot.
/// </summary>
public class CommanderSlot : MonoBehaviour
{
	/// <summary>
	/// The commander's card ID.
	/// </summary>
	private int _cardID;
	
	/// <summary>
	/// The commander sprite.
	/// </summary>
	public tk2dSprite portrait;

	/// <summary>
	/// Names of the slot's background sprites.
	/// </summary>
	public string SelectedSpriteName, EmptySpriteName, LockedSpriteName;

	/// <summary>
	/// Main commander picker panel.
	/// </summary>
	public CommandersBox mainPanel;

    public tk2dSprite lockImage;

    /// <summary>
    /// The level indicator.
    /// </summary>
    public LevelIndicator levelIndicator;

    protected Tyrant.Data.Blueprint _commander;

    protected tk2dSprite _background;

	// Use this for initialization
	void Awake ()
	{
		_background = GetComponent<tk2dSprite>();
	}

    void Start()
    {
        // The listener is added in Start, so SetCommander calls OnDeckUpdated itself to set the
        // selection before then.
        Messenger.AddListener("DECK_UPDATED", OnDeckUpdated);
    }

    void OnDestroy ()
    {
        Messenger.RemoveListener("DECK_UPDATED", OnDeckUpdated);
    }
	
    public void SetCommander (Tyrant.Data.Blueprint commander, bool updateDeck = true)
    {
        _commander = commander;

        Tyrant.Data.Card card = Managers.Deck.GetCommanderLevel(_commander.card);
        // Level 0 means the commander is not owned; the base card is shown and its ID is compared
        // with the deck commander.
        if (card.Level == 0)
        {
            card = Managers.Card.GetCardByID(_commander.card);
        }
        _cardID = card.ID;

        //Display the card portrait
        int cardLevel = Managers.Deck.GetCommanderLevel(_commander.card).Level;
       
        if (cardLevel > 0)
        {
            portrait.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            levelIndicator.SetLevel(cardLevel, card.TotalUpgrades + 1);
            lockImage.gameObject.SetActive(false);
        } else
        {
            // An unowned commander's portrait is dimmed to 35%. It is locked when its rarity is
            // above the player's CommanderUnlockRarity, and Tapped reads this lock icon state.
            portrait.color = new Color(1.0f, 1.0f, 1.0f, 0.35f);
            if (card.Rarity <= Managers.Player.CommanderUnlockRarity)
            {
                lockImage.gameObject.SetActive(false);
            } else
            {
                lockImage.gameObject.SetActive(true);
            }

        }
        portrait.gameObject.SetActive(true);

        Managers.Sprite.SwapSprite(portrait, TSprite.Card, card.Picture);
       
        OnDeckUpdated();
    }

	/// <summary>
	/// Displays an empty slot.
	/// </summary>
	public void SetEmpty()
	{
		_commander = null;
		_cardID = 0;
		portrait.gameObject.SetActive(false);
		Deselect();
	}

	/// <summary>
	/// Shows the selected state if this slot holds the current deck commander.
	/// </summary>
	private void OnDeckUpdated()
	{
		if (Managers.Deck.CurrentDeckCommander.ID == _cardID)
		{
			Select();
		} else {
			Deselect();
		}
	}

	/// <summary>
	/// Highlights this slot.
	/// </summary>
	public void Select()
	{
		Managers.Sprite.SwapSprite(_background, TSprite.UI, SelectedSpriteName);
	}

	/// <summary>
	/// Unhighlights this slot.
	/// </summary>
	public void Deselect()
	{
		Managers.Sprite.SwapSprite(_background, TSprite.UI, EmptySpriteName);
	}

	/// <summary>
	/// Shows the locked state
	/// </summary>
	public void ShowLocked()
	{
		portrait.gameObject.SetActive(false);
		Managers.Sprite.SwapSprite(_background, TSprite.UI, LockedSpriteName);
	}

	/// <summary>
	/// Upon tapping on this, buy the commander if it is not owned yet and can be unlocked.
	/// </summary>
	public void Tapped()
	{
        // An empty slot does nothing.
        if (_commander == null)
        {
            return;
        }
        // Checks run in order: owned does nothing, then no promotion points, then locked, and only
        // then a purchase. The message about points therefore shows even for a locked commander.
        Tyrant.Data.Card card = Managers.Deck.GetCommanderLevel(_commander.card);
        int quantity = Managers.Deck.GetInventoryForCard(card.ID).Quantity;
        //Don't change anything if this commander is already owned
        if (quantity > 0)
        {
            return;
        }
        else
        if (Managers.Player.PromotionPoints <= 0)
        {
            Managers.ScreenMgr.Say("Commander", "You do not have enough Promotion Points. Increase your Battle Rank to earn more points.");
        }
        else
        if (lockImage.gameObject.activeSelf)
        {
            Managers.ScreenMgr.Say("Commander", "This Commander is currently locked.  The previous Commanders must be unlocked first.");
        } 
        else
        {
            mainPanel.BuyCommander(_commander);
        }
    }
}
