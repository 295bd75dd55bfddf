/*
 * For the card picked in the upgrade inventory, shows what salvaging it gives in salvage points
 * (SP). If the card has a next upgrade, also shows that card and the SP and item cost of reaching
 * it. INVENTORY_CARD_SELECTED feeds RefreshSalvageUpgrade, which fills the UI and the cost fields
 * that the tap handlers later check. Salvage asks for confirmation through ConfirmSalvagePopup,
 * then calls the store and plays a spin-and-shrink effect. Upgrade checks SP and items, calls the
 * store and plays a move-and-fade, then shows an overlay until a timer fires. _locked blocks
 * repeat taps while an effect runs, and store results come back as success or failure messages
 * that each call Refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Tyrant.Data;
using Tyrant.Utils;

public class SalvagePanel : MonoBehaviour
{
    public tk2dTextMesh SalvagePointsLabel;
    public tk2dTextMesh GivesAmountLabel;
    public tk2dTextMesh UsesAmountLabel;
    public tk2dSprite itemIcon;
    public tk2dTextMesh itemUses;
    public Transform GivesBox;
	public Transform UsesBox;
    public tk2dTextMesh commanderMessage;
	
	public AudioClip ButtonTappedSound;
	public AudioClip SalvageSuccessSound;
	public AudioClip SalvageFailSound;
	public AudioClip UpgradeSuccessSound;
	public AudioClip UpgradeFailSound;
	
    public UpgradeInventoryPanel Inventory;

    public InventoryCard NextUpgradeCard;
    public InventoryCard SalvageCard;
    public tk2dSprite GreenArrow;

    public ParticleSystem SalvageFxVortex;
    public Transform SalvageFxCardParent;
    public InventoryCard SalvageFxCard;
    public Transform UpgradeFxCardParent;
    public ParticleSystem UpgradeFxVortex;
    public ParticleSystem UpgradeFxOverlay;
    public InventoryCard UpgradeFxCard;
    public CombatFloatText FloatTextTemplate;

    /// <summary>
    /// Level data of the selected card: salvage value, SP cost and item cost; null until the first
    /// selection.
    /// </summary>
    protected CardLevel _nextLevel;
    protected Vector3 _salvageFxCardOffset;
    protected InventoryCard _fxDummySalvage;
	/// <summary>
	/// Label text captured at tap time, because HideSalvageUpgrade hides the UI before the float
	/// text shows it.
	/// </summary>
	protected string _fxSalvageGives;
	
    protected InventoryCard _fxDummyUpgrade;
	protected string _fxUpgradeUses;
	protected LocalTimer _timerUpgradeFxWait;
	protected bool _locked;
	
	/// <summary>
	/// Card IDs are captured at tap time, since the effects hide or reload the shown cards before
	/// they finish.
	/// </summary>
	protected int _salvagedCardID;
	protected int _upgradeCardID;
	protected int _nextCardID;
    /// <summary>
    /// SP cost of the next upgrade, already multiplied for commanders, set in
    /// RefreshSalvageUpgrade.
    /// </summary>
    protected int _salvageCost;
	protected int _salvageAmount;
	
    public ConfirmSalvagePopup ConfirmSalvage;
	/// <summary>
	/// Once the player confirms, later salvages of common or uncommon cards skip the popup until
	/// Refresh finds the next salvage would pass the SP maximum.
	/// </summary>
	protected bool _salvageConfirmed;
	
    /// <summary>
    /// Durations in seconds: the salvage spin and shrink, the upgrade move and fade, and the wait
    /// before the upgrade overlay is removed.
    /// </summary>
    private float SalvageFxAnimationSpeed = 0.5f;
    private float UpgradeFxAnimationSpeed = 0.75f;
    private float UpgradeFxWaitTime = 1f;
	
	#region Unity Functions
	private void Awake()
	{
		// Each listener here is removed in OnDestroy with the same name and signature.
		Messenger.AddListener("PLAYER_DATA_UPDATED", OnPlayerUpdated);
		Messenger<UICard>.AddListener("INVENTORY_CARD_SELECTED", OnInventoryCardSelected);
		Messenger.AddListener("UPGRADE_CARD_SUCCESS", OnUpgradeCardSuccess);
		Messenger<string>.AddListener("UPGRADE_CARD_FAILED", OnUpgradeCardFailed);
		Messenger.AddListener("SALVAGE_CARD_SUCCESS", OnSalvageCardSuccess);
		Messenger<string>.AddListener("SALVAGE_CARD_FAILED", OnSalvageCardFailed);
		
		// Always need to set these when the object is loaded since these are going to be moved all over the place
		_salvageFxCardOffset = SalvageFxCard.transform.localPosition;

        _timerUpgradeFxWait = gameObject.AddComponent<LocalTimer>();
        _timerUpgradeFxWait.Interval = UpgradeFxWaitTime;
        // The timer calls back by name, so it has to match OnUpgradeFxWaitTimer.
        _timerUpgradeFxWait.NotifyMethod = "OnUpgradeFxWaitTimer";
	}
	
	private void Start()
	{
        NextUpgradeCard.Hide();
        commanderMessage.gameObject.SetActive(false);
		GivesBox.gameObject.SetActive(false);
		UsesBox.gameObject.SetActive(false);
        SalvageCard.Hide();
        GreenArrow.gameObject.SetActive(false);
		
		HideFX();
		Refresh();
	}
	
	private void OnDestroy()
	{
		Messenger.RemoveListener("PLAYER_DATA_UPDATED", OnPlayerUpdated);
		Messenger<UICard>.RemoveListener("INVENTORY_CARD_SELECTED", OnInventoryCardSelected);
		Messenger.RemoveListener("UPGRADE_CARD_SUCCESS", OnUpgradeCardSuccess);
		Messenger<string>.RemoveListener("UPGRADE_CARD_FAILED", OnUpgradeCardFailed);
		Messenger.RemoveListener("SALVAGE_CARD_SUCCESS", OnSalvageCardSuccess);
		Messenger<string>.RemoveListener("SALVAGE_CARD_FAILED", OnSalvageCardFailed);
	}

    public void HideFX()
    {
        SalvageFxVortex.gameObject.SetActive(false);
        SalvageFxCard.gameObject.SetActive(false);

        UpgradeFxCard.gameObject.SetActive(false);
        UpgradeFxOverlay.gameObject.SetActive(false);
        UpgradeFxVortex.gameObject.SetActive(false);
    }
	#endregion
	
	#region Event Callbacks
	private void OnPlayerUpdated()
	{
		// Player data changes only update the inventory count here.
		Inventory.UpdateCount();
	}
	
	private void OnUpgradeCardSuccess()
	{		
		Refresh();
	}
	
	private void OnUpgradeCardFailed(string message)
	{
		Managers.Audio.PlaySound(UpgradeFailSound);
		Refresh();
		Managers.ScreenMgr.Say("Upgrade Failed", message);
	}
	
	private void OnSalvageCardSuccess()
	{
		Refresh();
	}
	
	private void OnSalvageCardFailed(string message)
	{
		Managers.Audio.PlaySound(SalvageFailSound);
		Refresh();
		Managers.ScreenMgr.Say("Salvaged Failed", message);
	}
	
	private void OnInventoryCardSelected(UICard inventoryCard)
	{		
		Debug.Log ("inventory card selected: " + (inventoryCard == null));
		
		// A null selection clears the side UI; either way Refresh then re-checks SP overflow
		// against the new _nextLevel.
		if (inventoryCard == null)
			HideSalvageUpgrade();
		else
			RefreshSalvageUpgrade(inventoryCard.CardID);
		Refresh();
    }
	#endregion
	
	#region Helper Functions
	private void RefreshSalvageUpgrade(int cardID)
    {
        Card card = Managers.Card.GetCardByID(cardID);
        // _nextLevel is set first, so Refresh and the tap handlers use the new card's costs.
        _nextLevel = Managers.Card.GetCardLevel(card);

        // Everything is hidden first, so each block below only turns on what applies to this card.
        HideSalvageUpgrade();

        // A card can be salvaged only in inventory mode, when it is not in the deck and is not a
        // commander.
        bool isValidCard = Inventory.InventoryMode && !Managers.Deck.IsCardInDeck(cardID) && !card.IsCommander;
        Card nextCard = Managers.Card.GetNextCardUpgrade(card);
        bool isUpgradeable = (nextCard != null);

        // enable salvage UI if necessary
        if (isValidCard)
        {
            _salvageAmount = _nextLevel.Salvage;

            if (card.IsCommander)
            {
				_salvageAmount *= Managers.Store.CommanderSalvageMultiplier;
            }

            GivesAmountLabel.text = "+" + _salvageAmount;
			GivesBox.gameObject.SetActive(true);
        }

        // enable card  UI if necessary
        if (isValidCard || isUpgradeable)
        {
            SalvageCard.LoadCard(card);
            SalvageCard.CloseDetail();
            SalvageCard.ShowInventoryOwned = false;
            SalvageCard.Show();
        }

        if (card.IsCommander)
        {
            commanderMessage.gameObject.SetActive(true);
        }

        // enable upgrade UI if necessary
        if (isUpgradeable)
        {
            NextUpgradeCard.LoadCard(nextCard);
            NextUpgradeCard.CloseDetail();
            NextUpgradeCard.ShowInventoryOwned = false;

            NextUpgradeCard.CompareTo(SalvageCard);

            // determine whether the upgraded card is new to the player
            NextUpgradeCard.IsNew = Managers.Deck.WouldBeNeverOwned(nextCard.ID);

            NextUpgradeCard.Show();

            // SP cost, e.g. SPCost 50 with a commander multiplier of 3 gives 150, shown as "-150".
            _salvageCost = _nextLevel.SPCost;
            if (card.IsCommander)
            {
                _salvageCost *= Managers.Store.CommanderSalvageMultiplier;
            }
            UsesAmountLabel.text = "-" + _salvageCost;
			UsesBox.gameObject.SetActive(true);
			
            // A default pair (key 0, value 0) means no item cost; otherwise the key is the item ID
            // and the value is the count used.
            if (!_nextLevel.ItemCost.Equals(default(KeyValuePair<int, int>)))
            {
                itemIcon.gameObject.SetActive(true);
                Item item = Managers.Item.GetItemByID(_nextLevel.ItemCost.Key);
                Managers.Sprite.SwapSprite(itemIcon, TSprite.UI, item.picture);
                itemUses.text = "-" + _nextLevel.ItemCost.Value;
            }
            else
            {
                itemIcon.gameObject.SetActive(false);
            }

            GreenArrow.gameObject.SetActive(true);
        }
    }
	
    private void HideSalvageUpgrade()
    {
        SalvageCard.Hide();
		GivesBox.gameObject.SetActive(false);
		
        commanderMessage.gameObject.SetActive(false);

        NextUpgradeCard.Hide();
		UsesBox.gameObject.SetActive(false);
		
        GreenArrow.gameObject.SetActive(false);
    }
	
	public void Refresh()
	{
		// if our player's salvage will overflow if we salvage this card, reset _salvageConfirmed
		if (_nextLevel != null && Managers.Player.SalvagePoints + _nextLevel.Salvage > Managers.Player.MaxSalvage)
		{
			_salvageConfirmed = false;
		}

		SalvagePointsLabel.text = Managers.Player.SalvagePoints + "/" + Managers.Player.MaxSalvage;

        // Reports the current SP to the tutorial as a string.
        Managers.Tutorial.SendEvent("numSalvagePoints", Managers.Player.SalvagePoints.ToString());
	}
	#endregion
	
	#region Tap Functions
	public void UpgradeTapped()
    {
		if (_locked) return;
		
		// Every early return below releases the lock; otherwise it is held until
		// OnUpgradeFxWaitTimer.
		_locked = true;

        // Compared with the cost worked out in RefreshSalvageUpgrade for the selected card.
        if (_salvageCost > Managers.Player.SalvagePoints)
        {
            Managers.ScreenMgr.Say("Upgrade", "You need more SP.  Salvage your extra cards to earn more!");
			_locked = false;
            return;
        }

        // Same default-pair rule as in RefreshSalvageUpgrade: only a real item cost is checked
        // against items owned.
        if (!_nextLevel.ItemCost.Equals(default(KeyValuePair<int, int>)) &&
            _nextLevel.ItemCost.Value > Managers.Item.GetNumOwned(_nextLevel.ItemCost.Key))
        {
            Managers.ScreenMgr.Say("Upgrade", "You do not have the items to upgrade this card.");
			_locked = false;
            return;
        }
		
		Managers.Audio.PlaySound(ButtonTappedSound);
		
		// Captured before ProcessUpgrade and DoUpgradeFX, because DoUpgradeFX hides these cards
		// and the label.
		_upgradeCardID = SalvageCard.CardID;
		_nextCardID = NextUpgradeCard.CardID;
		_fxUpgradeUses = UsesAmountLabel.text;
		ProcessUpgrade();
    	DoUpgradeFX();
    }
	
	private void ProcessUpgrade()
	{
		// Set to the upgraded card's ID before the store call.
		Inventory.CardToSelect = _nextCardID;
        // The store takes deck mode as 1 or 0.
        int isDeckMode = Inventory.DeckMode ? 1 : 0;
		Managers.Store.UpgradeCard(_upgradeCardID, isDeckMode);

        Managers.Tutorial.SendEvent("numCardsUpgraded", "1");
	}
	
	public void SalvageTapped()
    {
		if (_locked) return;
		
		_locked = true;

        // The popup opens whenever salvage is not yet confirmed or the card is above UNCOMMON, so
        // rarer cards always ask. The lock is released because the popup's buttons carry on from
        // here.
        if (!_salvageConfirmed || SalvageCard.CardData.Rarity > Rarity.UNCOMMON)
        {
			ConfirmSalvage.OpenPopup(_nextLevel.Salvage);
			_locked = false;
			return;
        }
		
		ProcessSalvage();
    }
	
	private void ProcessSalvage()
	{
		// Both sounds play at once; a later failure message plays the fail sound as well.
		Managers.Audio.PlaySound(ButtonTappedSound);
		Managers.Audio.PlaySound(SalvageSuccessSound);
		
		_salvagedCardID = SalvageCard.CardID;
		_fxSalvageGives = GivesAmountLabel.text;
        Managers.Store.SalvageCard(_salvagedCardID);

        Managers.Tutorial.SendEvent("numCardsSalvaged", "1");
		DoSalvageFX();
		
	}
	
	/// <summary>
	/// Takes the lock itself, since SalvageTapped released it before opening the popup, and marks
	/// salvage as confirmed for later common cards.
	/// </summary>
	public void SalvageConfirmTapped()
	{
		ConfirmSalvage.ClosePopup();
		_locked = true;
		_salvageConfirmed = true;
		ProcessSalvage();
	}
	
	public void SalvageCancelTapped()
	{
		// Cancelling leaves _salvageConfirmed as it was.
		ConfirmSalvage.ClosePopup();
	}
	
	#endregion
	
	#region Fx Functions
    private void DoSalvageFX()
    {

        SalvageCard.Hide();
        HideSalvageUpgrade();

        // Clones the effect template, because the real SalvageCard was just hidden.
        _fxDummySalvage = Instantiate(SalvageFxCard) as InventoryCard;
        _fxDummySalvage.transform.parent = SalvageFxCardParent;
        _fxDummySalvage.transform.localPosition = new Vector3(-80, -110, -10f);
        _fxDummySalvage.LoadCard(_salvagedCardID);
        _fxDummySalvage.Show();

        if (Managers.Effects.GetDeviceQuality() >= Device.EffectsMedium)
        {
            SalvageFxVortex.gameObject.SetActive(true);
            SalvageFxVortex.Play();
        }

        // Rotate and shrink the card at the same time
        Hashtable args = new Hashtable();
        args.Add("x", 0);
        args.Add("y", 0);
        args.Add("z", 1);
        args.Add("time", SalvageFxAnimationSpeed);
        args.Add("easetype", "linear");
        // iTween RotateBy reads amounts as whole turns, so z of 1 spins the parent a full turn in
        // 0.5 seconds.
        iTween.RotateBy(SalvageFxCardParent.gameObject, args);

        Hashtable shrinkArgs = new Hashtable();
        shrinkArgs.Add("from", 1);
        shrinkArgs.Add("to", 0);
        shrinkArgs.Add("time", SalvageFxAnimationSpeed);
        shrinkArgs.Add("easetype", "linear");
        shrinkArgs.Add("onupdate", "SalvageFXCallBack");
        shrinkArgs.Add("oncomplete", "SalvageFXComplete");
        // Tweens a value from 1 to 0 on this object; SalvageFXCallBack gets each value as a scale,
        // and SalvageFXComplete runs at the end.
        iTween.ValueTo(gameObject, shrinkArgs);
    }

    private void SalvageFXCallBack(float newValue)
    {
		Debug.LogWarning("salvage fx:" + newValue);
        // Scales the parent so the copied card shrinks while it rotates; z stays 1.
        SalvageFxCardParent.transform.localScale = new Vector3(newValue, newValue, 1);
    }
	
	public void SalvageFXComplete()
	{
		Debug.Log ("salvage animation complete");
		Destroy(_fxDummySalvage.gameObject);

        // Rotation and scale are reset so the next salvage starts from the same state.
        SalvageFxCardParent.transform.localRotation = Quaternion.identity;
        SalvageFxCardParent.transform.localScale = new Vector3(1, 1, 1);

		DisplayFloatText(_fxSalvageGives, Color.green, null, 1);
		
        // Rebuilds from whatever the inventory has selected now, since the salvage may have
        // changed it.
        if (Inventory.SelectedCard == null)
        {
            HideSalvageUpgrade();
        }
        else
        {
            RefreshSalvageUpgrade(Inventory.SelectedCard.CardID);
        }
		
		// Ends the lock taken in SalvageTapped or SalvageConfirmTapped.
		_locked = false;
	}
	
	private void DisplayFloatText(string text, Color color, Transform parent, float speed)
    {
        if (FloatTextTemplate != null)
        {
            CombatFloatText floatText = Instantiate(FloatTextTemplate) as CombatFloatText;

        	// With a parent, the text follows it at local z -5; without one, it sits at
        	// SalvageCard's x and y with world z -900.
        	if (parent != null)
        	{
        		floatText.transform.parent = parent;
        		floatText.transform.localPosition = new Vector3(0, 0, -5f);
        	}
        	else
        	{
        	    floatText.transform.position = new Vector3(SalvageCard.transform.position.x, SalvageCard.transform.position.y, -900f);
        	}
			floatText.FloatX = 30f;
           	floatText.FloatY = 400;
        	floatText.FloatSpeed = speed;
        	floatText.DoFloat(text, color);
        }
    }

    private void DoUpgradeFX()
    {
		Managers.Audio.PlaySound(UpgradeSuccessSound);
        HideSalvageUpgrade();
		Managers.ScreenMgr.ShowShadow();

        // Reuses the _fxDummySalvage field for the old card's copy; _locked keeps a salvage and an
        // upgrade effect from overlapping on it.
        _fxDummySalvage = Instantiate(SalvageFxCard) as InventoryCard;
        _fxDummySalvage.transform.parent = UpgradeFxCardParent;
        _fxDummySalvage.transform.position = new Vector3(SalvageCard.transform.position.x, SalvageCard.transform.position.y, -994f);
        _fxDummySalvage.LoadCard(_upgradeCardID);
        _fxDummySalvage.Show();

        _fxDummyUpgrade = Instantiate(NextUpgradeCard) as InventoryCard;
        _fxDummyUpgrade.transform.parent = UpgradeFxCardParent;
        _fxDummyUpgrade.transform.position = new Vector3(NextUpgradeCard.transform.position.x, NextUpgradeCard.transform.position.y, -1020f);
        _fxDummyUpgrade.LoadCard(_nextCardID);
        _fxDummyUpgrade.Show();
		
		UpgradeFxOverlay.gameObject.SetActive(false);

        Hashtable args = new Hashtable();
        args.Add("position", UpgradeFxCard.transform.position);
        args.Add("time", UpgradeFxAnimationSpeed);
        args.Add("easetype", "linear");
        args.Add("oncompletetarget", gameObject);
        args.Add("oncomplete", "UpgradeFXComplete");
        // Only this tween reports completion; the second one uses the same time, so both finish
        // together.
        iTween.MoveTo(_fxDummySalvage.gameObject, args);
        _fxDummySalvage.FadeSpeed = UpgradeFxAnimationSpeed;
        _fxDummySalvage.FadeOut();

        Hashtable args2 = new Hashtable();
        args2.Add("position", UpgradeFxCard.transform.position);
        args2.Add("time", UpgradeFxAnimationSpeed);
        args2.Add("easetype", "linear");
        iTween.MoveTo(_fxDummyUpgrade.gameObject, args2);
        _fxDummyUpgrade.FadeSpeed = UpgradeFxAnimationSpeed;
        _fxDummyUpgrade.FadeOut();
    }
	
	private void UpgradeFXCallBack(float newValue)
    {
		Debug.Log("upgrade fx:" + newValue);
    }
	
	public void UpgradeFXComplete()
	{
		Debug.Log ("upgrade animation complete");
		Destroy(_fxDummySalvage.gameObject);
		Destroy(_fxDummyUpgrade.gameObject);
		
        if (Managers.Effects.GetDeviceQuality() >= Device.EffectsMedium)
        {
            UpgradeFxVortex.gameObject.SetActive(true);
            UpgradeFxVortex.Play();
        }

        UpgradeFxCard.LoadCard(_nextCardID);
        UpgradeFxCard.Show();
        UpgradeFxOverlay.gameObject.SetActive(true);
        UpgradeFxOverlay.Play();

        // Shows the captured "-N" SP text in red on the effect card.
        DisplayFloatText(_fxUpgradeUses, Color.red, UpgradeFxCard.transform, 1);
		_timerUpgradeFxWait.StartTimer();
	}
	
    private void OnUpgradeFxWaitTimer()
    {
		_timerUpgradeFxWait.StopTimer();
        
        Managers.ScreenMgr.HideShadow();

        UpgradeFxCard.Hide();
        UpgradeFxOverlay.gameObject.SetActive(false);
        UpgradeFxVortex.gameObject.SetActive(false);
		
		// The inventory is refreshed before its selection is read to rebuild the side UI.
		Inventory.Refresh();
        if (Inventory.SelectedCard == null)
        {
            HideSalvageUpgrade();
        }
        else
        {
            RefreshSalvageUpgrade(Inventory.SelectedCard.CardID);
        }
        _locked = false;
    }
	#endregion

}
