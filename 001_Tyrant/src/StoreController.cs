/*
 * Runs the store screen. It builds the grid entries and the banner from the store manager's packs
 * and promo items, starts purchases, and routes purchase results to the reveal popups. Each buy
 * method first records what is being bought in _lastPackID or _lastPromoItem and in _lastTrans. A
 * confirmation popup can then complete the purchase through BuyAgain, and OnPurchase uses the same
 * record to pick how to show the result. Messenger listeners added in Awake are removed in
 * OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Tyrant.Utils;
using Tyrant.Data;
using Tyrant.Services;

[AddComponentMenu("Tyrant/Store/Store Controller")]
public class StoreController : MonoBehaviour {
	
	// declare the Grid Items
	public StorePackPanel PackPanel;
	public StorePromoPanel PromoPanel;
	
	public StoreGrid storeGrid;
	public StoreBanner storeBanner;
	
	public StoreConfirmPopup ConfirmSinglePopup;
	public StoreInfoPopup storeInfoPopup;
	public StorePackPopup ConfirmMultiPopup;
	public BuyWarBondPopup WarBondPopup;
	public GachaPopup gachaPopup;
	
	public AudioClip ButtonTapSound;
	
	public StoreConfirmPurchase ConfirmPurchase;
	public BuyPromoItemPopup ConfirmPromoPurchase;
	
	public tk2dTextMesh cardCountLabel;
	public tk2dTextMesh wbLabel;
	
	/// <summary>
	/// Together with _lastPromoItem and _lastTrans, these record the most recent purchase attempt.
	/// BuyAgain and OnPurchase read these values.
	/// </summary>
	protected int _lastPackID;
	protected ServicePromoItemData _lastPromoItem;
	protected TStoreTransaction _lastTrans;	
	
	public int BuyAgainCost {
		get {
			switch (_lastTrans) {
				case TStoreTransaction.PackGold:
					return _lastPack.GoldCost;
				case TStoreTransaction.PackTokens:
					return _lastPack.WarBondCost;
				case TStoreTransaction.PromoItem:
					return this._lastPromoItem.Cost;
			}
			
			// Reached when the last transaction is none of the three handled kinds.
			return 0;
		}
	}
	
	public bool BuyAgainUsesWarbonds {
		get {
			if (_lastTrans == TStoreTransaction.PromoItem) {
				// PackGold is the only case fixed to gold; PackTokens and any other value count as
				// war bonds.
				return _lastPromoItem.UsesWarBonds;
			} else if (_lastTrans == TStoreTransaction.PackGold) {
				return false;
			}
			
			return true;
		}
	}
	
	public int BuyAgainCurrencyBalance {
		get {
			return (this.BuyAgainUsesWarbonds ? Managers.Player.WarBonds : Managers.Player.Gold);
		}
	}
	
	protected ServiceStorePackData _lastPack {
		get {
			// Looked up fresh on every read, falling back to a new empty instance instead of null
			// when the ID is not found.
			return (Managers.Store.GetStorePack(_lastPackID) ?? new ServiceStorePackData());
		}
	}
	
	void Awake(){
		// register for events
		Messenger<BuyResponse>.AddListener("STORE_PURCHASE", this.OnPurchase);
		Messenger.AddListener("STORE_ITEMS_UPDATED", this.OnItemsUpdated);
		Messenger.AddListener("PLAYER_DATA_UPDATED", this.OnPlayerUpdated);
		
		// Fills the grid from the data already cached before asking for a refresh. Refreshed data
		// comes back through STORE_ITEMS_UPDATED.
		this.OnItemsUpdated();
		
		// Pull the most up to date information.
		Managers.Store.Refresh();
		Managers.IAP.RefreshItems();
		
		this.UpdateCount();
	}
	
	void Start() {
		Managers.Tutorial.SendEvent("nav", "store");
		Managers.Tutorial.SendEvent("inCombat", "0");
	}
	
	void OnDestroy(){
		Messenger<BuyResponse>.RemoveListener("STORE_PURCHASE", this.OnPurchase);
		Messenger.RemoveListener("STORE_ITEMS_UPDATED", this.OnItemsUpdated);
		Messenger.RemoveListener("PLAYER_DATA_UPDATED", this.OnPlayerUpdated);
	}
	
	void OnPlayerUpdated() {
		this.UpdateCount();
	}
	
	void UpdateCount() {
		// Shows for example "Cards:\n12/100" for 12 owned cards and a limit of 100.
		this.cardCountLabel.text = "Cards:\n" + Managers.Deck.GetTotalCardsOwned(false) + "/" + Managers.Player.MaxCards;
		this.wbLabel.text = "" + Managers.Player.WarBonds;	
	}
	
	void OnPurchase(BuyResponse response){
		if(response.Response.Result){
			Debug.Log("buy success, with message: " + response.Response.ResultMessage);
			
			// The result is routed by _lastTrans, so it relies on that field still describing the
			// purchase the response belongs to.
			switch (this._lastTrans) {
				case TStoreTransaction.PackGold:
					this.OnSuccessPackCard(response);
					break;
				case TStoreTransaction.PackTokens:
					this.OnSuccessPack(response);
					break;
				case TStoreTransaction.PromoItem:
					this.OnSuccessPromoItem(response);
					break;
			}
			
			this.UpdateCount();
		}
		else{
			Managers.ScreenMgr.Say("Purchase failed", response.Response.ResultMessage);
		}
	}
	
	protected void OnSuccessPackCard(BuyResponse response) {
		List<Tyrant.Data.Card> card = Managers.Card.BuildFromCardData(response.NewCards, true);
		if(card.Count > 0){
			this.ConfirmSinglePopup.OpenPopupWithCard(this, card[0]);
		}
		else{
			Managers.ScreenMgr.Say("Purchase did not return any cards.");
		}
	}
	
	protected void OnSuccessPack(BuyResponse response) {
		List<Tyrant.Data.Card> cards = Managers.Card.BuildFromCardData(response.NewCards, true);
		// Token packs use the fixed pack code. Mini-pack promo items, the other caller, use the
		// promo item's picture.
		string packCode = this._lastTrans == TStoreTransaction.PackTokens ? "tyrantpack" : this._lastPromoItem.Picture;
		
		if(cards.Count > 0){
			this.ConfirmMultiPopup.OpenPopupWithCards(this, cards, packCode);
		}
		else{
			Managers.ScreenMgr.Say("Purchase did not return any cards.");
		}
	}
	
	protected void OnSuccessPromoItem(BuyResponse response) {
		// Card-specific and rarity promos reveal one card, mini packs reveal several, and any
		// other item gets the item reveal.
		if (this._lastPromoItem.IsCardSpecific || this._lastPromoItem.IsCardRarity) {
			this.OnSuccessPackCard(response);
		} else if (this._lastPromoItem.IsMiniPack) {
			this.OnSuccessPack(response);
		} else {
			this.ConfirmSinglePopup.OpenPopupWithItem(this, this._lastPromoItem);
		}
	}
	
	// client populates the data with packs, promo items, etc. 
	// and passes it to the grid via SetData method
	void OnItemsUpdated(){
		List<DataObject>	data = new List<DataObject>();
		
		StoreData _storeData;
		// Grid order is the packs, then the war bond entry, then the promo items. A gold cost wins
		// over a war bond cost.
		foreach(ServiceStorePackData pack in Managers.Store.StorePacks){
			_storeData = new StoreData();
			_storeData.ItemTitle = pack.Name;					
			_storeData.ItemImage = pack.Picture;
			
			if(pack.GoldCost > 0){
				_storeData.Cost = "" + pack.GoldCost;
				_storeData.CostIcon = "icon_gold";
			}
			else{
				_storeData.Cost = "" + pack.WarBondCost;
				_storeData.CostIcon = "icon_warbond";
			}
			
			_storeData.PackID = pack.PackID;
			
			data.Add(_storeData);
		}

		// ADD WAR BONDS BUTTON (has no pack ID)
		_storeData = new StoreData();
		_storeData.ItemTitle = "Get War Bonds";					
		_storeData.ItemImage = "graphic_wb_5"; // War Bond graphic is inside sprite
		_storeData.Cost = ""; 
		_storeData.CostIcon = "";
		
		data.Add(_storeData);
		// END WAR BONDS BUTTON
		
		// Add promo items now
		foreach(ServicePromoItemData item in Managers.Store.PromoItems){
			_storeData = new StoreData();
			_storeData.ItemTitle = item.Name;
			// Image priority is animated, then web, then static picture. Only one of the three is
			// set.
			if (!String.IsNullOrEmpty(item.AnimPicture)) {
				_storeData.AnimImage = item.AnimPicture;
			} else if (!String.IsNullOrEmpty(item.WebPicture)) {
				_storeData.WebImage = item.WebPicture; 
			} else {
				_storeData.ItemImage = item.Picture;
			}
			
			if (item.GoldCost > 0) {
				_storeData.Cost = "" + item.GoldCost;
				_storeData.CostIcon = "icon_gold";
			} else if (item.WarBondCost > 0) {
				_storeData.Cost = "" + item.WarBondCost;
				_storeData.CostIcon = "icon_warbond";
			} else {
				_storeData.Cost = "";
				_storeData.CostIcon = "";
			}
			
			_storeData.PromoID = item.ItemID;
			
			_storeData.DiscountString = item.Discount;
			_storeData.EndTime = item.EndTime;
			
			_storeData.Bundle = item.Bundle;
			
			data.Add(_storeData);
		}
		
		this.storeGrid.SetData(data);
		
		// The banner is refreshed together with the grid from the same store update.
		this.storeBanner.UpdateElement(Managers.Store.BannerItem);
	}
	
	public void AddWarBondsTapped() {
		Managers.Audio.PlaySound(this.ButtonTapSound);
		// for a general add at war bonds page letierlie purchase as many wbs as u want.
		this.AddWarBonds(0);
	}
	
	protected void AddWarBonds(int minWarBondsNeeded) {
		BuyWarBondPopup popup = Instantiate(this.WarBondPopup) as BuyWarBondPopup;
		// Turns the target into a shortfall: an item costing 50 with 20 war bonds on hand opens
		// the popup with 30.
		minWarBondsNeeded -= Managers.Player.WarBonds;
		popup.OpenPopup(minWarBondsNeeded);
	}
	
	public void BuyPromoItem(int promoID) {
		ServicePromoItemData item = Managers.Store.GetPromoItem(promoID);
		this.BuyPromoItem(item, true);
	}
	
	public void BuyPromoItem(ServicePromoItemData item, bool confirm) {
		this._lastPromoItem = item;
		this._lastTrans = TStoreTransaction.PromoItem;
		
		if (confirm) {
			// Confirmation opens the info popup, or the gacha popup when the item has gacha data.
			// The purchase is completed later through BuyAgain.
			if (item.gachaData == null) {
				storeInfoPopup.OpenPopup(this, item.Name, item.Picture, item.Desc, item.WarBondCost, item.WebPicture);
				
				if (!string.IsNullOrEmpty(item.Bundle)) {
					this.storeInfoPopup.setBundle(item.Bundle);
				}
				
				Managers.Analytics.addClientEvent("promoInfoPopup", true, item.ItemID);
			} else {
				gachaPopup.OpenPopup (this, item.ItemID, item.gachaData);
				
				Managers.Analytics.addClientEvent("eventBoxPopup", true, item.ItemID);
			}
			
		} else {
			// Bundled items are bought through in-app purchase and skip the war bond check.
			if (!string.IsNullOrEmpty(item.Bundle)) {
				Managers.IAP.Purchase(item.Bundle);
				return; // We have to escape the current redundancy here.
			}

			// Only war bond items check the balance; items that do not use war bonds go straight
			// to the store.
			if (item.UsesWarBonds && !this.VerifyFunds(item.Cost)) {
				this.AddWarBonds(item.Cost);
				return;
			}
			
			Managers.Store.BuyPromoItem(item);
		}
	}
	
	
	
	public void BuyPack(int packID) {
		ServiceStorePackData pack = Managers.Store.GetStorePack(packID);
		
		// Gold packs are bought at once with no confirmation. War bond packs open the info popup
		// first.
		if (pack.GoldCost > 0) {
			this.BuyPackGold(packID, false);
		} else {
			this.BuyPackTokens(packID, true);
		}
	}
	
	public void BuyPackGold(int packID, bool confirm) {
		this._lastPackID = packID;
		this._lastTrans = TStoreTransaction.PackGold;
		
		ServiceStorePackData pack = Managers.Store.GetStorePack(packID);
		
		// During the tutorial the gold confirmation is skipped even when one is requested.
		if (confirm && !Managers.Tutorial.InTutorial) {
			ConfirmPurchase.OpenPopup(this, pack.Name, pack.Desc, pack.GoldCost, 0);
		} else {
			Managers.Store.BuyPackGold(packID);
		}
	}
	
	public void BuyPackTokens(int packID, bool confirm) {
		this._lastPackID = packID;
		this._lastTrans = TStoreTransaction.PackTokens;
		
		ServiceStorePackData pack = Managers.Store.GetStorePack(packID);
		
		if (confirm) {
			storeInfoPopup.OpenPopup(this, pack.Name, pack.Picture, pack.Desc, pack.WarBondCost, null);
			
			Managers.Analytics.addClientEvent("packInfoPopup", true, packID);
		} else {
			// A short balance opens the war bond popup for the missing amount and does not buy.
			if (!this.VerifyFunds(pack.WarBondCost)) {
				this.AddWarBonds(pack.WarBondCost);
				return;
			}
			
			Managers.Store.BuyPackTokens(packID);
		}
	}
	
	public void BuyAgain() {
		
		Debug.Log(this._lastTrans.ToString());
		
		// Each branch passes confirm as false, so this performs the purchase recorded earlier; an
		// unknown transaction type does nothing.
		switch(this._lastTrans) {
			case TStoreTransaction.PackTokens:
				this.BuyPackTokens(this._lastPackID, false);
				break;
			case TStoreTransaction.PackGold:
				this.BuyPackGold(this._lastPackID, false);
				break;
			case TStoreTransaction.PromoItem:
				this.BuyPromoItem(this._lastPromoItem, false);
				break;
		}
	}
	
	/// <summary>
	/// Compares only the war bond balance, never gold.
	/// </summary>
	protected bool VerifyFunds(int warBondPrice) {
		return Managers.Player.WarBonds >= warBondPrice;
	}


}
