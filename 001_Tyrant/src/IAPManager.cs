/*
 * Shared base for the store managers. It fetches purchase identifiers for a platform and passes
 * successful results to the subclass's MapPurchaseIdentifiers, which is expected to fill _items.
 * After a purchase, the subclass's verification reply lands in OnReceiptVerified, which updates
 * player data, inventory, analytics and the store. Items and IsTransactionPending expose protected
 * state that subclasses maintain.
 */
using UnityEngine;
using System.Collections.Generic;

using PlayerAction = System.Action<Tyrant.Battle.Player>;

public abstract class IAPManager : GameManager
{
	#region public properties
	
	public List<WarBondData> Items { get { return _items; } }
	public bool IsTransactionPending { get { return _isTransactionPending; } }

	#endregion

	#region protected members

	protected List<WarBondData> _items;
	protected bool _isTransactionPending;
	
	#endregion
	
	#region protected methods
	
	protected virtual void GetPurchaseIdentifiers(string platform)
	{
		StartCoroutine(_service.GetPurchaseIdentifiers(platform, OnPurchaseIdentifiersRetrieved));
	}

	/// <summary>
	/// On a failed result only a log line is written, and _items keeps its previous contents.
	/// </summary>
	protected virtual void OnPurchaseIdentifiersRetrieved(GetPurchaseIdentifiersResponse response)
	{
		if (response.Response.Result)
		{
			MapPurchaseIdentifiers(response.Identifiers);
		}
		else
		{
			Debug.Log("failed to retrieve purchase identifiers: " + response.Response.ResultMessage);
		}
	}
	protected abstract void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers);

	/// <summary>
	/// On success the order is: user data, then IAP_PURCHASE_SUCCESS, inventory, analytics, new
	/// cards and a store refresh. On failure only IAP_PURCHASE_FAILED is broadcast, carrying the
	/// server message.
	/// </summary>
	protected virtual void OnReceiptVerified(VerifyPurchaseResponse response)
	{
		if (response.Response.Result)
		{
			Managers.Player.UpdateUserData(response.UserData);
			Messenger.Broadcast("IAP_PURCHASE_SUCCESS");
			
			if (response.Cards != null) { Managers.Deck.UpdateInventory(response.Cards); }
			Managers.Analytics.SendPaymentEvent(response.gross_amount, response.currency_code);
			Managers.Analytics.SendSimpleAdXEvent(response.product_id, response.quantity_purchased, string.Empty);
			var newCards = Managers.Card.BuildFromCardData(response.NewCards, true);
			// NEW_CARDS_EARNED fires only when at least one card was built from the reply.
			if (newCards.Count > 0) { Messenger<List<Tyrant.Data.Card>>.Broadcast("NEW_CARDS_EARNED", newCards); }
			Managers.Store.Refresh();
		}
		else
		{
			Messenger<string>.Broadcast("IAP_PURCHASE_FAILED", response.Response.ResultMessage);
		}
	}
	
	/// <summary>
	/// Clears only the pending flag; loaded items are kept.
	/// </summary>
	public virtual void Reset()
	{
		_isTransactionPending = false;
	}
	
	protected abstract void VerifyPurchase(string platform, string receiptData);
	protected abstract void VerifyPurchase(string platform, string receiptData, string signature);
	
	/// <summary>
	/// Linear search of _items by product id. Returns the first match's cost string, or null when
	/// nothing is loaded or no item matches.
	/// </summary>
	public string GetSkuCost(string sku)
	{
		if (_items != null)
		{
			foreach(var item in _items)
			{
				if (item.ProductID == sku)
				{
					return item.WarBondCost;
				}
			}
		}	
		return null;
	}
	#endregion
	
}
