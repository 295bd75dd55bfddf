/*
 * Store manager for the "Droid" platform. Identifiers are fetched under that name and stored.
 * Verification uses the three-argument overload, sending receipt data and signature to the service
 * with the reply handled by the shared OnReceiptVerified. The two-argument overload only logs an
 * error, so callers here must supply a signature.
 */
using UnityEngine;
using System.Collections.Generic;

using PlayerAction = System.Action<Tyrant.Battle.Player>;

[AddComponentMenu("Tyrant/Managers/IAP Droid Manager")]
public class IAPDroidManager : IAPManager, IPurchaseManager
{
	#region public properties
	
	public bool CanMakePayments { get { return true; } }

	#endregion

	/// <summary>
	/// Public field, so Unity serializes it and its value can be set in the inspector.
	/// </summary>
	public string PublicPortalKey;
#region private members

	private List<ServicePurchaseIdentifierData> _lastPurchaseIdentifiers;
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
  		Debug.LogError("Wrong verification for this platform");
	}
        
	protected override void VerifyPurchase(string platform, string receiptData, string signature)
	{
		// Always sends "Droid" as the platform, whatever value the caller passes.
		StartCoroutine(_service.VerifyPurchase("Droid", receiptData, signature, OnReceiptVerified));
	}

	public void RefreshItems()
	{
		GetPurchaseIdentifiers("Droid");
	}
	
	protected override void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers)
	{
		// A null list is logged and ignored, keeping earlier identifiers and items.
		if (identifiers == null)
		{
			Debug.LogWarning("no purchase identifiers");
			return;
		}
		
		Debug.Log("total purchase identifiers received: " + identifiers.Count);
		
		_lastPurchaseIdentifiers = identifiers;
		// Storing a list, even an empty one, resets _items to an empty list.
		_items = new List<WarBondData>();
    }
	
	#endregion
	
	#region private methods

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
