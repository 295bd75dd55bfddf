// Stands in for the AdX and Fiksu install/sale tracking SDKs: the events are only logged.
using UnityEngine;

public class AdXTracking
{
    public static void SendAdXEvent(string clientId, string eventName, string value, string currency)
    {
        Debug.Log("AdX event " + eventName + " " + value + " " + currency);
    }
}

public class Fiksu
{
    public static void UploadPurchaseEvent(string username, double price, string currency)
    {
        Debug.Log("Fiksu purchase " + price + " " + currency);
    }

    public static void UploadRegistrationEvent(string username)
    {
        Debug.Log("Fiksu registration");
    }
}
