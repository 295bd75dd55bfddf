/*
 * Caches store data such as packs, promo items, the banner, war-bond prices, deck-slot upgrades
 * and the rivals refresh cost from the initialization response, and reloads it each time
 * INITIAL_DATA_UPDATED fires until Shutdown removes the listener. Each public action starts a
 * service coroutine, and several also log an analytics event at request time, before any result
 * exists. The matching callback pushes a successful result into the player, deck and item managers
 * and broadcasts a Messenger event. Pack and promo purchases share one handler that also replaces
 * the cached catalog from the response.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Tyrant.Utils;
using Tyrant.Hunting;

[AddComponentMenu("Tyrant/Managers/Store Manager")]
public class StoreManager : GameManager {
	/// <summary>
	/// Replaced by init data every time, but by purchase or refresh responses only when they carry
	/// at least one pack.
	/// </summary>
	private List<ServiceStorePackData> _storePacks;
	/// <summary>
	/// A successful purchase replaces this list even when the new one is empty, while Refresh keeps
	/// the old list in that case.
	/// </summary>
	private List<ServicePromoItemData> _promoItems;
	private ServiceUpgradeData _deckSlotWBUpgrade;
	private ServiceUpgradeData _deckSlotGoldUpgrade;
	/// <summary>
	/// These prices are only reported to analytics here; the refill and shield requests send no
	/// cost.
	/// </summary>
	private int _warBondEnergyCost;
	private int _warBondStaminaCost;
	private int _warBondShieldCost;

	public List<ServiceStorePackData> StorePacks { get { return _storePacks; } }
	public List<ServicePromoItemData> PromoItems { get { return _promoItems; } }
	public ServiceUpgradeData DeckSlotWBUpgrade { get { return _deckSlotWBUpgrade; } }
	public ServiceUpgradeData DeckSlotGoldUpgrade { get { return _deckSlotGoldUpgrade; } }
	public int WarBondEnergyCost { get { return _warBondEnergyCost; } }
	public int WarBondStaminaCost { get { return _warBondStaminaCost; } }
	public int WarBondShieldCost { get { return _warBondShieldCost; } }
	public ServiceStoreBannerData BannerItem { get; set; }
	public int CommanderSalvageMultiplier { get; set; }
	/// <summary>
	/// Gold price checked locally before a rivals refresh; a refresh response replaces it only with
	/// a positive value.
	/// </summary>
	public int rivalsRefreshCost { get; private set; }
	/// <summary>
	/// Registers first, then loads once right away, so data that already exists at startup is read
	/// without waiting for the event.
	/// </summary>
	public override void Startup() {
		Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		OnInitialDataUpdated ();
		_status = TManagerStatus.Started;
	}

	public override void Shutdown() {
		Messenger.RemoveListener ("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
		_status = TManagerStatus.Shutdown;
	}

	private void OnInitialDataUpdated() {
		// Every cached field is overwritten from the last response, including with null values.
		InitResponse response = Managers.Initialization.LastResponse;
		_storePacks = response.StorePacks;
		_promoItems = response.PromoItems;
		BannerItem = response.StoreBanner;
		_warBondEnergyCost = response.WarBondEnergyCost;
		_warBondStaminaCost = response.WarBondStaminaCost;
		_warBondShieldCost = response.WarBondShieldCost;
		CommanderSalvageMultiplier = response.CommanderSalvageMultiplier;
		_deckSlotGoldUpgrade = response.DeckSlotGoldUpgrade;
		_deckSlotWBUpgrade = response.DeckSlotWBUpgrade;
		this.rivalsRefreshCost = response.rivalsRefreshCost;

		// Preload sprites
		if (_promoItems != null)
		{
			// Promo pictures are loaded into the sprite cache ahead of time; each loaded object is
			// deactivated so it does not show.
			foreach (ServicePromoItemData promoItem in _promoItems)
			{
				if (!string.IsNullOrEmpty(promoItem.WebPicture))
					Managers.Sprite.LoadCachedSprite(promoItem.WebPicture, delegate(GameObject sprite)
				                                 {
						sprite.SetActive(false);
					},true);
			}
		}
	}

	/// <summary>
	/// Linear search that returns the first pack with a matching PackID, or null when none matches.
	/// </summary>
	public ServiceStorePackData GetStorePack(int packID) {
		foreach (ServiceStorePackData pack in StorePacks) {
			if(pack.PackID == packID)
				return pack;
		}
		
		return null;
	}

	
	/// <summary>
	/// Same first-match search over the promo items by ItemID.
	/// </summary>
	public ServicePromoItemData GetPromoItem(int promoID) {
		foreach (ServicePromoItemData item in _promoItems) {
			if(item.ItemID == promoID)
				return item;
		}
		
		return null;
	}

	/// <summary>
	/// UsesWarBonds picks the endpoint and which cost is sent; the analytics event reports
	/// item.Cost under the key that matches the currency.
	/// </summary>
	public void BuyPromoItem(ServicePromoItemData item) {
		if(item.UsesWarBonds) {
			StartCoroutine(_service.BuyStorePromoTokens(item.ItemType, item.ItemID, item.WarBondCost, OnBuyPromoItem));
			Managers.Analytics.LogEvent("buyStoreItem", "wb_cost".WithParamVal(item.Cost).AndParam("item_type", item.ItemType.ToString()).AndParam("item_id", item.ItemID.ToString()));
		}
		else {
			StartCoroutine(_service.BuyStorePromoGold(item.ItemType, item.ItemID, item.GoldCost, OnBuyPromoItem));
			Managers.Analytics.LogEvent("buyStoreItem", "gold_cost".WithParamVal(item.Cost).AndParam("item_type", item.ItemType.ToString()).AndParam("item_id", item.ItemID.ToString()));
		}
	}
	
	private void OnBuyPromoItem(BuyStorePromoItemResponse response) {
		OnBuyItem (response);
	}

	/// <summary>
	/// An unknown packID shows an error and sends nothing; otherwise the request starts and the
	/// pack's gold cost is logged.
	/// </summary>
	public void BuyPackGold(int packID) {
		ServiceStorePackData pack = GetStorePack (packID);
		if (pack == null) {
			Managers.ScreenMgr.Say("Buy Card", "Unable to purchase.  Please try again later.");
			return;
		}

		StartCoroutine (_service.BuyPackGold (packID, OnBuyPack));
		Managers.Analytics.LogEvent("buyPackGold", "gold_cost".WithParamVal(pack.GoldCost));
	}

	/// <summary>
	/// The request is sent whether or not the pack is cached; only the analytics event depends on
	/// finding it.
	/// </summary>
	public void BuyPackTokens(int packID) {
		ServiceStorePackData pack = GetStorePack (packID);
		StartCoroutine (_service.BuyPackTokens (packID, OnBuyPack));
		if (pack != null) {
			Managers.Analytics.LogEvent("buyPackTokens", "cost".WithParamVal(pack.WarBondCost));
		}
	}

	private void OnBuyPack(BuyPackResponse response) {
		OnBuyItem (response);
	}

	/// <summary>
	/// On success, inventory and packs are replaced only when the response has items in them, the
	/// banner only when response.StoreBanner tests true, and promo items always. Both events are
	/// broadcast whatever the result, so listeners must check response.Response.Result.
	/// </summary>
	protected void OnBuyItem(BuyResponse response) {
		if (response.Response.Result) {
			Managers.Player.UpdateUserData (response.UserData);
			Managers.Player.UpdateMaxEnergy( response.MaxEnergy );
			if(response.Cards.Count > 0 ) {
				Managers.Deck.UpdateInventory(response.Cards);
			}
			if(response.StorePacks.Count > 0) {
				_storePacks = response.StorePacks;
			}
			_promoItems = response.PromoItems;
			if(response.StoreBanner) {
				BannerItem = response.StoreBanner;
			}
		}

		Messenger<BuyResponse>.Broadcast("STORE_PURCHASE", response);
		Messenger.Broadcast ("STORE_ITEMS_UPDATED");
	}

	public void BuyUpgrade( int upgradeID ) {
		StartCoroutine (_service.BuyUpgrade (upgradeID, OnBuyUpgrade));
		Managers.Analytics.LogEvent("buyUpgrade", "upgrade_id".WithParamVal(upgradeID));
	}

	/// <summary>
	/// On success both deck-slot upgrade offers are replaced, so the next upgrade shown comes from
	/// the server; the event is sent either way.
	/// </summary>
	private void OnBuyUpgrade(BuyUpgradeResponse response) {
		if (response.Response.Result) {
			Managers.Player.UpdateUserData (response.UserData);
			_deckSlotGoldUpgrade = response.DeckSlotGoldUpgrade;
			_deckSlotWBUpgrade = response.DeckSlotWBUpgrade;
		}
		Messenger<BuyUpgradeResponse>.Broadcast ("STORE_UPGRADE_PURCHASE", response);
	}
	
	/// <summary>
	/// Analytics records the current MaxEnergy as the amount and the cached war-bond price as the
	/// cost.
	/// </summary>
	public void BuyEnergyRefill() {
		StartCoroutine (_service.BuyEnergyRefillTokens (OnBuyEnergyRefill));
		Managers.Analytics.LogEvent("buyEnergyRefill", "amount".WithParamVal(Managers.Player.MaxEnergy).AndParam("cost", WarBondEnergyCost));
	}
	
	/// <summary>
	/// Energy, stamina and shield purchases all broadcast STORE_REFILL_PURCHASE, so listeners
	/// cannot tell them apart by event name alone.
	/// </summary>
	private void OnBuyEnergyRefill(BuyRefillResponse response) {
		if (response.Response.Result) {
			Managers.Player.UpdateUserData (response.UserData);
		}
		else {
			Managers.ScreenMgr.Say("Buy Energy Refill", response.Response.ResultMessage);
		}
		Messenger<BuyRefillResponse>.Broadcast ("STORE_REFILL_PURCHASE", response);
	}

	public void BuyStaminaRefill() {
		StartCoroutine (_service.BuyStaminaRefillTokens ( OnBuyStaminaRefill));
		Managers.Analytics.LogEvent("buyStaminaRefill", "amount".WithParamVal(Managers.Player.MaxStamina).AndParam("cost", WarBondStaminaCost));
	}

	/// <summary>
	/// A failed stamina purchase shows no message, unlike energy and shields.
	/// </summary>
	private void OnBuyStaminaRefill(BuyRefillResponse response) {
		if(response.Response.Result) {
			Managers.Player.UpdateUserData(response.UserData);
		}

		Messenger<BuyRefillResponse>.Broadcast("STORE_REFILL_PURCHASE", response);
	}

	public void BuyShields() {
		StartCoroutine(_service.BuyShield(onBuyShields));
		Managers.Analytics.LogEvent("buyShields", "cost".WithParamVal(WarBondShieldCost));
	}

	private void onBuyShields(BuyRefillResponse response) {
		if (response.Response.Result) {
			Managers.Player.UpdateUserData (response.UserData);
		}
		else {
			Managers.ScreenMgr.Say("Shields", response.Response.ResultMessage);
		}
		Messenger<BuyRefillResponse>.Broadcast ("STORE_REFILL_PURCHASE", response);
	}

	public void BuyRivalsRefresh() {
		// Example: with cost 10 and 9 Gold, the player sees the message and no request is made;
		// with 10 Gold the request goes out.
		if (Managers.Player.Gold < rivalsRefreshCost) {
			Managers.ScreenMgr.Say("Refresh", "You do not have enough Gold.");
			return;
		}
		StartCoroutine(_service.BuyRivalsRefresh(OnBuyRivalsRefresh));
	}

	/// <summary>
	/// User data is applied without checking the result, and the event name matches the rivals
	/// fetch in StatsManager, so the same listeners redraw the list.
	/// </summary>
	private void OnBuyRivalsRefresh(GetRivalsResponse response) {
		Managers.Player.UpdateUserData (response.UserData);
		if(response.rivalsRefreshCost > 0) {
			rivalsRefreshCost = response.rivalsRefreshCost;
		}
		Messenger<GetRivalsResponse>.Broadcast ("HUNTING_RIVALS_UPDATED", response);
	}

	public void CraftItem( int item_id ) {
		StartCoroutine (_service.CraftItem (item_id, OnCraftItem));
	}
	
	/// <summary>
	/// On success the response is broadcast as a BuyResponse under STORE_PURCHASE, the artifact
	/// achievement is reported at 100 percent, and a tutorial event is sent.
	/// </summary>
	private void OnCraftItem(CraftItemResponse response) {
		if (response.Response.Result) {
			Managers.Player.UpdateUserData (response.UserData);
			Managers.Deck.UpdateInventory (response.Cards);
			Managers.Item.UpdateInventory (response.Items);
			Messenger<BuyResponse>.Broadcast ("STORE_PURCHASE", response);
			Social.ReportProgress("tyrant.achievement.artifact", 100, delegate(bool success) {
				Debug.Log("GameCenter progress " + success);
			});
			Managers.Tutorial.SendEvent("collectedArtifact", "1");
		}
		else {
			Managers.ScreenMgr.Say("Crafting", response.Response.ResultMessage);
		}
	}

	public void UnlockCommander( int cardID ) {
		StartCoroutine (_service.UnlockCommander (cardID, OnCommanderUnlocked));
	}

	/// <summary>
	/// Same response type as crafting, but item inventory is left alone.
	/// </summary>
	private void OnCommanderUnlocked(CraftItemResponse response) {
		if (response.Response.Result) {
			Managers.Player.UpdateUserData (response.UserData);
			Managers.Deck.UpdateInventory (response.Cards);
			Messenger<BuyResponse>.Broadcast ("STORE_PURCHASE", response);
		}
		else {
			Managers.ScreenMgr.Say("Commander", response.Response.ResultMessage);
		}
	}

	public void SalvageCard( int cardID ) {
		StartCoroutine (_service.SalvageCard( cardID, OnCardSalvaged));
	}

	/// <summary>
	/// Success and failure each broadcast their own event; on failure the event carries the
	/// server's message.
	/// </summary>
	private void OnCardSalvaged(SalvageCardResponse response) {
		if (response.Response.Result) {
			Managers.Deck.UpdateInventory(response.Cards);
			Managers.Player.UpdateUserData (response.UserData);
			Messenger.Broadcast("SALVAGE_CARD_SUCCESS");
		}
		else {
			Messenger<string>.Broadcast("SALVAGE_CARD_FAILED", response.Response.ResultMessage);
		}
	}

	public void UpgradeCard( int cardID, int inDeck ) {
		StartCoroutine (_service.UpgradeCard( cardID, inDeck, OnCardUpgraded));

		// Read right after the request starts, so the logged level is the local card's level
		// before any response is applied.
		Tyrant.Data.Card card = Managers.Card.GetCardByID(cardID);
		Managers.Analytics.LogEvent("upgradeCard", "card_id".WithParamVal(cardID).AndParam("level", card.Level));
	}
	
	private void OnCardUpgraded(UpgradeCardResponse response) {
		if (response.Response.Result) {
			Managers.Deck.UpdateDecks(response.Decks);
			Managers.Deck.UpdateInventory(response.Cards);
			if(response.Items != null) {
				Managers.Item.UpdateInventory(response.Items);
			}
			Managers.Player.UpdateUserData (response.UserData);
			Messenger.Broadcast("UPGRADE_CARD_SUCCESS");
			// Looked up after the inventory update so the new card is found. Achievement progress
			// is level / 6 * 100; for example, level 3 gives 50.
			int level = Managers.Card.GetCardByID(response.NewCardID).Level;
			Social.ReportProgress("tyrant.achievement.upgrade", ((double)level / 6) * 100, delegate(bool success) {
				Debug.Log("GameCenter progress " + success);
			});
			Managers.Tutorial.SendEvent("upgradedCard", "1");
		}
		else {
			Messenger<string>.Broadcast("UPGRADE_CARD_FAILED", response.Response.ResultMessage);
		}
	}

	public void FuseCard( int cardID ) {
		StartCoroutine (_service.FuseCard (cardID, OnCardFused));
	}

	/// <summary>
	/// Fusion updates only decks and cards and reuses UPGRADE_CARD_SUCCESS; failures show the
	/// server message.
	/// </summary>
	private void OnCardFused(UpgradeCardResponse response) {
		if (response.Response.Result) {
			Managers.Deck.UpdateDecks(response.Decks);
			Managers.Deck.UpdateInventory(response.Cards);
			Messenger.Broadcast("UPGRADE_CARD_SUCCESS");
		}
		else {
			Managers.ScreenMgr.Say("Fusion", response.Response.ResultMessage);
		}
	}

	public void Refresh() {
		StartCoroutine (_service.GetStoreData (OnStoreDataRetrieved));
	}

	/// <summary>
	/// Packs and promo items are replaced only when non-empty, but the banner always is. The
	/// broadcast and the tutorial event happen even when the request fails.
	/// </summary>
	private void OnStoreDataRetrieved(GetStoreDataResponse response) {
		if (response.Response.Result) {
			if(response.StorePacks.Count > 0) {
				_storePacks = response.StorePacks;
			}
			if(response.PromoItems.Count > 0) {
				_promoItems = response.PromoItems;
			}
			BannerItem = response.StoreBanner;
		}

		Messenger.Broadcast ("STORE_ITEMS_UPDATED");
		Managers.Tutorial.SendEvent ("store_loaded", "1");
	}
}
