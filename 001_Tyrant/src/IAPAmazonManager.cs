/*
 * Store manager for the "Amazon" platform. RefreshItems asks the service for purchase identifiers
 * through the base class, and MapPurchaseIdentifiers stores that list and resets the item list to
 * empty. The four-argument VerifyPurchase sends platform, sku, token and signature to the service
 * and hands the reply to the shared OnReceiptVerified.
 */
using UnityEngine;
using System.Collections.Generic;

using PlayerAction = System.Action<Tyrant.Battle.Player>;

[AddComponentMenu("Tyrant/Managers/IAP Amazon Manager")]
public class IAPAmazonManager : IAPManager, IPurchaseManager
{
	#region public properties
	
	/// <summary>
	/// Payments are always reported as available here.
	/// </summary>
	public bool CanMakePayments { get { return true; } }

	#endregion

	#region private members

	private List<ServicePurchaseIdentifierData> _lastPurchaseIdentifiers;
	private string amazonUserID;
	private string _lastPurchasedProductID;
	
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
	}
	
	protected override void VerifyPurchase(string platform, string receiptData)
	{
	}
	
	protected override void VerifyPurchase(string platform, string receiptData, string signature)
	{
	}
	
	protected void VerifyPurchase(string platform, string sku, string token, string signature)
	{
		StartCoroutine(_service.VerifyPurchase(platform, sku, token, signature, OnReceiptVerified));
	}

	public void RefreshItems()
	{
		GetPurchaseIdentifiers("Amazon");
	}
	
	protected override void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers)
	{
		// A null list is logged and ignored, so earlier identifiers and items stay as they were.
		if (identifiers == null)
		{
			Debug.LogWarning("no purchase identifiers");
			return;
		}
		
		Debug.Log("total purchase identifiers received: " + identifiers.Count);
		
		// An empty list, unlike a null one, is accepted and still clears _items.
		_lastPurchaseIdentifiers = identifiers;
		_items = new List<WarBondData>();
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
