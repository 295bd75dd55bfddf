/*
 * Reveals the result of a purchase: either a single card with rarity-based effects and sounds, or
 * a non-card promo item with a generic effect. The controller opens it with a card or item and
 * gets a Buy Again button. A NEW_CARDS_EARNED message opens it with only a card, and then Buy
 * Again is hidden and OK is centered. Each display first destroys the effect instances from the
 * last reveal, and closing destroys them too. While the popup is enabled, a tap on the shown card
 * toggles its detail view.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;
using Tyrant.Data;
using Tyrant.Services;

[AddComponentMenu("Tyrant/Store/Store Confirm Popup")]
public class StoreConfirmPopup : Popup {
	/// <summary>
	/// Fixed ID passed to the card slot when a card is loaded into it.
	/// </summary>
	protected const int CARD_UID = 555;

	public InventoryCard	CardSlot;
	public tk2dSprite		ItemPicture;
	
	public AudioClip		RevealSound;
	
	public AudioClip		CardRevealCommonSound;
	public AudioClip		CardRevealRareSound;
	public AudioClip		CardRevealEpicSound;
	public AudioClip		GenericItemRevealSound;

	public Transform		CardRevealEffect;
	public Transform		UncommonCardEffect;
	public Transform		RareCardEffect;
	public Transform		LegendaryCardEffect;
	public Transform		GenericItemEffect;
	
	public tk2dSprite		OKButton;
	public tk2dSprite		BuyAgainButton;
	
	public AudioClip 		CardDetailSound;
	
	protected StoreController _controller;
	/// <summary>
	/// Holds every effect spawned for the current reveal so that ResetEffects can destroy them all.
	/// </summary>
	protected List<Transform> _effectInstances;
	/// <summary>
	/// Reset to false on each card display and flipped by each tap on the card.
	/// </summary>
	protected bool			_detailCardOpen;
	
	protected Vector3		_okButtonOrigPosition;
	protected Vector3		_okButtonCenteredPosition;
	
	protected override void Awake() {
		base.Awake();
		
		this._okButtonOrigPosition = this.OKButton.transform.localPosition;
		// The centered spot keeps the button's y and z and only moves x to 0.
		this._okButtonCenteredPosition = new Vector3(0, this._okButtonOrigPosition.y, this._okButtonOrigPosition.z);		
	}
	
	protected override void Start() {
		base.Start();
		Messenger<List<Tyrant.Data.Card>>.AddListener("NEW_CARDS_EARNED", this.onNewCards);
	}
	
	protected override void OnDestroy() {
		Messenger<List<Tyrant.Data.Card>>.RemoveListener("NEW_CARDS_EARNED", this.onNewCards);
	}
	
	private void onNewCards(List<Tyrant.Data.Card> newCards) {
		// Shows only the first card of the earned list, through the overload without a controller.
		this.OpenPopupWithCard(newCards[0]);
	}
	
	/// <summary>
	/// Used by the controller after a purchase. It stores the controller so that BuyAgainTapped can
	/// repeat the purchase.
	/// </summary>
	public void OpenPopupWithCard(StoreController controller, Tyrant.Data.Card card) {
		this._controller = controller;
		this.DisplayCard(card);
		
		this.OKButton.transform.localPosition = this._okButtonOrigPosition;
		this.BuyAgainButton.gameObject.SetActive(true);
		this.OpenPopup();
		
		Managers.Tutorial.SendEvent("boughtCardPopup", "1");
	}
	
	/// <summary>
	/// Does not set the controller, which is why the Buy Again button is hidden here.
	/// </summary>
	public void OpenPopupWithCard(Tyrant.Data.Card card) {
		this.DisplayCard(card);
		
		this.OKButton.transform.localPosition = this._okButtonCenteredPosition;
		this.BuyAgainButton.gameObject.SetActive(false);
		this.OpenPopup();
	}
	
	public void OpenPopupWithItem(StoreController controller, ServicePromoItemData item)
	{
		this._controller = controller;
		this.DisplayItem(item);
		
		// Upgrades hide Buy Again and center OK. Other items keep both buttons in their normal
		// layout.
		this.OKButton.transform.localPosition = item.IsUpgrade ? this._okButtonCenteredPosition : this._okButtonOrigPosition;
		this.BuyAgainButton.gameObject.SetActive(!item.IsUpgrade);
		this.OpenPopup();
		
		Managers.Tutorial.SendEvent("boughtItemPopup", "1");
	}

	/// <summary>
	/// The list is destroyed entry by entry and then replaced, so stale Transforms never stay in
	/// it.
	/// </summary>
	protected virtual void ResetEffects() {
		if (this._effectInstances == null) {
			this._effectInstances = new List<Transform>();
		}
		
		foreach (Transform effect in this._effectInstances) {
			GameObject.Destroy(effect.gameObject);
		}
		
		this._effectInstances = new List<Transform>();
	}

	protected virtual void AttachCardEffect(UICard card, Transform effectTemplate) {
		// Card effects are skipped entirely below medium device quality. Item effects instead go
		// through EnsureQuality.
		if (Managers.Effects.GetDeviceQuality() < Device.EffectsMedium) {
			return;
		}
		
		if (this._effectInstances == null) {
			this._effectInstances = new List<Transform>();
		}
		
		Transform effect = (Transform)GameObject.Instantiate(effectTemplate);

		// Adds PhoneDoubleSize only to the direct children of the spawned effect.
		foreach(Transform child in effect)
			child.gameObject.AddComponent<PhoneDoubleSize>();
		
		effect.parent = card.transform;
		// Offset relative to the card; a z of -100 puts the effect in front of the card.
		effect.localPosition = new Vector3(80, 110, -100);
		
		this._effectInstances.Add(effect);
	}
	
	protected virtual void AttachItemEffect(tk2dSprite itemPicture, Transform effectTemplate) {
		if (this._effectInstances == null) {
			this._effectInstances = new List<Transform>();
		}
		
		Transform effect = (Transform)GameObject.Instantiate(effectTemplate);
		
		Managers.Effects.EnsureQuality(effect, EffectsManager.QUALITY_MED);
		
		effect.parent = itemPicture.transform;
		effect.localPosition = new Vector3(0, 0, -100);
		
		this._effectInstances.Add(effect);
	}
	
	protected virtual void DisplayCard(Tyrant.Data.Card card) {
		this.ItemPicture.gameObject.SetActive(false);
		this.ResetEffects();
		
		// The reveal effect is attached before the card data loads. The rarity effect is added
		// after Refresh, because it reads CardSlot.CardData.
		if (this.CardRevealEffect != null) {
			this.AttachCardEffect(this.CardSlot, this.CardRevealEffect);
		}
		
		this.CardSlot.LoadCard(CARD_UID, card.ID);
		this.CardSlot.CloseDetail();
		
		this._detailCardOpen = false;
		
		this.CardSlot.ShowInventoryOwned = false;
		// Computed before Refresh(true) so the refreshed card shows the new marker.
		this.CardSlot.IsNew = Managers.Deck.IsNeverOwnedCard(card.ID); // New cards purchased only.
		this.CardSlot.Refresh(true);
		this.CardSlot.Show();
		
		// Rarity 2 and 3 both play the rare sound but attach different effects. Rarity 4 gets the
		// legendary effect and the epic sound. Any other value plays the common sound with no
		// rarity effect.
		if (this.CardSlot.CardData.Rarity == 2) {
			this.AttachCardEffect(this.CardSlot, this.UncommonCardEffect);
			Managers.Audio.PlaySound(this.CardRevealRareSound);
		} else if (this.CardSlot.CardData.Rarity == 3) {
			this.AttachCardEffect(this.CardSlot, this.RareCardEffect);
			Managers.Audio.PlaySound(this.CardRevealRareSound);
		} else if (this.CardSlot.CardData.Rarity == 4) {
			this.AttachCardEffect(this.CardSlot, this.LegendaryCardEffect);
			Managers.Audio.PlaySound(this.CardRevealEpicSound);
		} else {
			Managers.Audio.PlaySound(this.CardRevealCommonSound);
		}
	}
	
	protected virtual void DisplayItem(ServicePromoItemData item)
	{
		// Hides the card slot and shows the item picture, the opposite of DisplayCard.
		this.CardSlot.Hide();

		Managers.Sprite.SwapSprite(this.ItemPicture, TSprite.UI, item.Picture);
		this.ItemPicture.gameObject.SetActive(true);
		
		this.ResetEffects();
		
		if (this.GenericItemEffect != null) {
			this.AttachItemEffect(this.ItemPicture, this.GenericItemEffect);
		}
		
		Managers.Audio.PlaySound(this.GenericItemRevealSound);		
	}
	
	public override void CloseButtonTapped() {
		base.CloseButtonTapped();
		Managers.Audio.PlaySound(this.ButtonTappedSound);
		// Both tutorial events are sent whether a card or an item was shown.
		Managers.Tutorial.SendEvent("boughtCard", "1");
		Managers.Tutorial.SendEvent("boughtItem", "1");
	}
	
	public override void ClosePopup() {
		// Effects are destroyed before the base close runs.
		this.ResetEffects();		
		base.ClosePopup();
	}
	
	protected virtual void PlayRevealSound() {
		Managers.Audio.PlaySound(this.RevealSound);
	}
	
	public void BuyAgainTapped() {
		Managers.Audio.PlaySound(this.ButtonTappedSound);
		
		// The popup closes before the repeat purchase, so a new result can open it again.
		this.ClosePopup();
		
		this._controller.BuyAgain();
	}
	
	protected virtual void OnEnable() {
		FingerGestures.OnFingerTap += new FingerGestures.FingerTapEventHandler(FingerGestures_OnFingerTap);
	}
	
	protected virtual void OnDisable() {
		// Removing a new delegate for the same method on the same instance works because such
		// delegates compare equal.
		FingerGestures.OnFingerTap -= new FingerGestures.FingerTapEventHandler(FingerGestures_OnFingerTap);
	}
	
	protected virtual void FingerGestures_OnFingerTap (int fingerIndex, Vector2 fingerPos)
	{
	    UICard card = ScreenUtil.PickCard(this.gameObject, fingerPos);
		// Only a tap that lands on this popup's own card slot counts.
		if (card != null && card.UniqueID == this.CardSlot.UniqueID) {
			Managers.Audio.PlaySound(this.CardDetailSound);
			
			// Detail is always closed first and reopened only if it was closed, which gives a
			// toggle.
			this.CardSlot.CloseDetail();
			if (!this._detailCardOpen) {
				this.CardSlot.OpenDetail();
			}
			this._detailCardOpen = !this._detailCardOpen;
		}
	}
}
