using UnityEngine;
using System.Collections.Generic;

#if UNITY_IPHONE

using PlayerAction = System.Action<Tyrant.Battle.Player>;

[AddComponentMenu("Tyrant/Managers/IAP Apple Manager")]
public class IAPAppleManager : IAPManager, IPurchaseManager
{
	#region public properties
	
	public bool CanMakePayments { get { return StoreKitBinding.canMakePayments(); } }

	#endregion

	#region private members

	private List<StoreKitProduct> _products;
	private List<ServicePurchaseIdentifierData> _lastPurchaseIdentifiers;
	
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
		if (_products != null && _products.Count > 0)
		{
			Debug.Log("preparing to purchase product: " + identifier);
			StoreKitBinding.purchaseProduct(identifier, 1);
		}
		else
		{
			Messenger<string>.Broadcast("IAP_PURCHASE_FAILED", "No products found.");
		}
	}
	
	protected override void VerifyPurchase(string platform, string receiptData)
	{
		StartCoroutine(_service.VerifyPurchase("iOS", receiptData, OnReceiptVerified));
	}
	
	protected override void VerifyPurchase(string platform, string receiptData, string signature)
	{
		Debug.LogError("Wrong verification for this platform");
	}
	
	public void RefreshItems()
	{
		GetPurchaseIdentifiers("iOS");
	}
	
	protected override void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers)
	{
		if (identifiers == null || identifiers.Count == 0)
		{
			Debug.LogWarning("no purchase identifiers");
			return;
		}
		
		_lastPurchaseIdentifiers = identifiers;
		_items = new List<WarBondData>();
		
		string[] list = new string[identifiers.Count]; 
		int i = 0;
		foreach (ServicePurchaseIdentifierData identifier in identifiers)
		{
			list[i] = identifier.Identifier;
			i++;
		}
		
		StoreKitBinding.requestProductData(list);
	}

    private void OnEnable()
	{
		StoreKitManager.purchaseSuccessfulEvent += purchaseSuccessful;
		StoreKitManager.purchaseCancelledEvent += purchaseCancelled;
		StoreKitManager.purchaseFailedEvent += purchaseFailed;
		StoreKitManager.productListReceivedEvent += productListReceivedEvent;
	}
	
	
	private void OnDisable()
	{
		StoreKitManager.purchaseSuccessfulEvent -= purchaseSuccessful;
		StoreKitManager.purchaseCancelledEvent -= purchaseCancelled;
		StoreKitManager.purchaseFailedEvent -= purchaseFailed;
		StoreKitManager.productListReceivedEvent -= productListReceivedEvent;
	}
	
	
	private void productListReceivedEvent(List<StoreKitProduct> productList)
	{		
		if (productList == null)
		{
			Debug.LogWarning("no products listed");
			return;
		}
		
		Debug.Log("total productsReceived: " + productList.Count);
		
		_products = productList;
		_items = new List<WarBondData>();
		
		if (_lastPurchaseIdentifiers == null)
		{
			Debug.LogWarning("no service purchase identifiers found");
			return;
		}
		
		foreach (StoreKitProduct product in productList)
		{
			Debug.Log(product.ToString() + "\n");
			
			WarBondData data = new WarBondData();
			data.ProductID = product.productIdentifier;
            data.WarBondCost = product.formattedPrice;
            data.WarBondAmount = 0;
			foreach (ServicePurchaseIdentifierData identifier in _lastPurchaseIdentifiers)
			{
				if (identifier.Identifier == product.productIdentifier)
				{
                    data.WarBondAmount = identifier.Warbonds;
                    data.WarBondIcon = identifier.Icon;
					data.Discount = identifier.Discount;
					data.SpecialIcon = identifier.SpecialIcon;
					data.Hidden = identifier.Hidden;
                    data.WebPicture = identifier.WebPicture;
				}
			}
            if (data.WarBondAmount > 0)
            {
			    _items.Add(data);
            }
		}
		_items.Sort(delegate(WarBondData x, WarBondData y)
        {
            return x.WarBondAmount.CompareTo(y.WarBondAmount);
        });
		Messenger.Broadcast("IAP_ITEMS_UPDATED");
	}
	
	
	private void productListRequestFailed(string error)
	{
		Debug.Log("productListRequestFailed: " + error);
	}
	
	
	private void purchaseFailed(string error)
	{
		Debug.Log("purchase failed with error: " + error);
		Messenger<string>.Broadcast("IAP_PURCHASE_FAILED", error);
	}
	
	
	private void purchaseCancelled(string error)
	{
		Debug.Log("purchase cancelled with error: " + error);
		Messenger<string>.Broadcast("IAP_PURCHASE_FAILED", error);
	}

	private void productPurchaseAwaitingConfirmationEvent(StoreKitTransaction transaction)
	{
		Debug.Log("productPurchaseAwaitingConfirmationEvent: " + transaction);
	}
	
	
	private void purchaseSuccessful(StoreKitTransaction transaction)
	{
		Debug.Log("purchased product: " + transaction.productIdentifier);
		VerifyPurchase("iOS", transaction.base64EncodedTransactionReceipt);
	}
	
	
	private void restoreTransactionsFailed(string error)
	{
		Debug.Log("restoreTransactionsFailed: " + error);
	}
	
	
	private void restoreTransactionsFinished()
	{
		Debug.Log("restoreTransactionsFinished");
	}
	
	
	private void paymentQueueUpdatedDownloadsEvent(List<StoreKitDownload> downloads)
	{
		Debug.Log("paymentQueueUpdatedDownloadsEvent: ");
		foreach (var dl in downloads)
			Debug.Log(dl);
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
#endif // UNITY_IPHONE
