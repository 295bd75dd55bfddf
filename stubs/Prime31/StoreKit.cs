// Stands in for the Prime31 StoreKit plug-in (in-app purchases). Nothing is ever paid here: a
// purchase fails unless a test has marked one purchase of that product paid with
// StoreKitBinding.MarkPurchasePaid. A paid purchase carries a receipt, base64 of
// {"product_id":..,"quantity":..,"transaction_id":..}, for the game server to verify.
using System;
using System.Collections.Generic;
using System.Text;

public class StoreKitBinding
{
    static readonly List<string> paidPurchases = new List<string>();

    public static bool canMakePayments()
    {
        return true;
    }

    // Answers at once with a product for each asked id.
    public static void requestProductData(string[] productIdentifiers)
    {
        List<StoreKitProduct> products = new List<StoreKitProduct>();
        foreach (string id in productIdentifiers)
        {
            products.Add(new StoreKitProduct { productIdentifier = id, formattedPrice = "$0.99" });
        }
        StoreKitManager.OnProductListReceived(products);
    }

    public static void purchaseProduct(string productIdentifier, int quantity)
    {
        if (!paidPurchases.Remove(productIdentifier))
        {
            StoreKitManager.OnPurchaseFailed("The purchase of " + productIdentifier + " was not paid.");
            return;
        }
        string transactionId = Guid.NewGuid().ToString("N");
        string receipt = "{\"product_id\":\"" + productIdentifier + "\",\"quantity\":" + quantity + ",\"transaction_id\":\"" + transactionId + "\"}";
        StoreKitManager.OnPurchaseSuccessful(new StoreKitTransaction
        {
            productIdentifier = productIdentifier,
            base64EncodedTransactionReceipt = Convert.ToBase64String(Encoding.UTF8.GetBytes(receipt))
        });
    }

    // For tests: the next purchase of this product is paid (one purchase per call).
    public static void MarkPurchasePaid(string productIdentifier)
    {
        paidPurchases.Add(productIdentifier);
    }
}

public class StoreKitManager
{
    public static event Action<StoreKitTransaction> purchaseSuccessfulEvent;
    public static event Action<string> purchaseCancelledEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<List<StoreKitProduct>> productListReceivedEvent;

    internal static void OnProductListReceived(List<StoreKitProduct> products)
    {
        if (productListReceivedEvent != null)
        {
            productListReceivedEvent(products);
        }
    }

    internal static void OnPurchaseFailed(string error)
    {
        if (purchaseFailedEvent != null)
        {
            purchaseFailedEvent(error);
        }
    }

    internal static void OnPurchaseSuccessful(StoreKitTransaction transaction)
    {
        if (purchaseSuccessfulEvent != null)
        {
            purchaseSuccessfulEvent(transaction);
        }
    }
}

public class StoreKitProduct
{
    public string productIdentifier;
    public string formattedPrice;

    public override string ToString()
    {
        return "<StoreKitProduct> ID: " + productIdentifier + ", formattedPrice: " + formattedPrice;
    }
}

public class StoreKitTransaction
{
    public string productIdentifier;
    public string base64EncodedTransactionReceipt;
}

public class StoreKitDownload
{
}
