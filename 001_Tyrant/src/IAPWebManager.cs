/*
 * Store manager for web builds. Items come from service identifiers, and their display prices come
 * from a fixed table keyed by product id. Purchase uses no store: it sends the product id straight
 * to the service's verification under platform "Web", and the reply goes to the shared
 * OnReceiptVerified. Both abstract VerifyPurchase overloads are left empty, so purchases run only
 * through Purchase.
 */
using UnityEngine;
using System.Collections.Generic;

using PlayerAction = System.Action<Tyrant.Battle.Player>;

[AddComponentMenu("Tyrant/Managers/IAP Web Manager")]
public class IAPWebManager : IAPManager, IPurchaseManager
{
	#region public properties
	
	public bool CanMakePayments { get { return true; } }

	#endregion

	#region private members

	#endregion
	
	#region public methods

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}
	
	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}
	
	public void Purchase(string identifier) 
	{
		Debug.Log ("attempting fake purchase");

		// Expects RefreshItems to have filled _items, since iterating a null list throws. Takes
		// the first item with a matching ProductID; with no match it broadcasts
		// IAP_PURCHASE_FAILED and stops.
		WarBondData data = null;
		foreach(WarBondData bond in _items)
		{
			if (bond.ProductID == identifier)
			{
				data = bond;
				break;
			}
		}

		if (data == null)
		{
			Messenger.Broadcast("IAP_PURCHASE_FAILED");
			return;
		}

		// The product id fills the receipt slot and the signature slot is left empty.
		StartCoroutine (_service.VerifyPurchase ("Web", identifier, string.Empty, OnReceiptVerified));
    }
	
	protected override void VerifyPurchase(string platform, string receiptData)
	{
		
    }
	
	protected override void VerifyPurchase(string platform, string receiptData, string signature)
	{
    }
	
	public void RefreshItems()
	{
		// Requests the identifier list under the "iOS" platform name.
		GetPurchaseIdentifiers("iOS");
	}
	
	protected override void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers)
	{
		if (identifiers == null)
		{
			Debug.LogWarning("no purchase identifiers");
			return;
		}
		
		// Dictionary.Add throws on a duplicate key, so each product id may appear only once in
		// this table.
		Dictionary<string, string> dict = new Dictionary<string, string> ();
		dict.Add ("com.priletia.tyrant.t5", "$4.99");
		dict.Add ("com.priletia.tyrant.t10", "$9.99");
		dict.Add ("com.priletia.tyrant.t20", "$19.99");
		dict.Add ("com.priletia.tyrant.t50", "$49.99");
		dict.Add ("com.priletia.tyrant.t60", "$99.99");
		dict.Add ("com.priletia.tyrant.t70", "$199.99");
		dict.Add ("com.priletia.tyrant.nbp", "$19.99");

		_items = new List<WarBondData> ();
		foreach(ServicePurchaseIdentifierData identifier in identifiers)
		{
			Debug.Log("identifier: "+identifier.Identifier+", "+identifier.Warbonds);
			WarBondData data = new WarBondData ();
			data.ProductID = identifier.Identifier;
			data.WarBondAmount = identifier.Warbonds;
            data.WarBondIcon = identifier.Icon;
            data.Discount = identifier.Discount;
            data.SpecialIcon = identifier.SpecialIcon;
            data.Hidden = identifier.Hidden;
            data.WebPicture = identifier.WebPicture;
            // Ids missing from the table are kept and shown at "$0.00". Every identifier becomes
            // an item, in the service's order, with no sorting or filtering.
            string strCost = "$0.00";
			if (dict.ContainsKey(identifier.Identifier))
			{
                strCost = dict[identifier.Identifier];
			}
            data.WarBondCost = strCost;
			_items.Add(data);
		}
        // Fires even for an empty identifier list, leaving _items empty.
        Messenger.Broadcast("IAP_ITEMS_UPDATED");
		
	}

    #region IPurchaseManager
    List<WarBondData> IPurchaseManager.Items
    {
        get { return Items; }
    }

    bool IPurchaseManager.IsTransactionPending
    {
        get { return IsTransactionPending; }
    }
    #endregion
	
	#endregion

}
