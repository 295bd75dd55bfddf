// Stands in for the Sollenex publisher SDK (sign-in window, player session and stats). There is
// no publisher service here: the API is always ready, the player is a guest with no game auth
// token, no event is sent to the listener, and submitted stats are only logged.
using UnityEngine;

public class SollenexAPI
{
    static SollenexAPI api;

    public SollenexMobile Mobile { get; private set; }
    public SollenexServices Services { get; private set; }
    public SollenexStats Stats { get; private set; }

    SollenexAPI()
    {
        Mobile = new SollenexMobile();
        Services = new SollenexServices();
        Stats = new SollenexStats();
    }

    public static SollenexAPI Initialize(long appId, string apiKey)
    {
        return GetAPI();
    }

    public static SollenexAPI GetAPI()
    {
        if (api == null)
        {
            api = new SollenexAPI();
        }
        return api;
    }

    public bool IsReady()
    {
        return true;
    }

    // The SDK would send its events by name to that object's method; there are none here.
    public void SetEventListener(string gameObjectName, string methodName)
    {
    }

    public void MessageReceived(string eventName)
    {
    }
}

public class SollenexMobile
{
    public void ButtonSetNativeRendering(bool enabled)
    {
    }

    public void OpenSollenexWindow()
    {
        Debug.Log("Sollenex: no sign-in window here");
    }
}

public class SollenexServices
{
    public bool IsGuest()
    {
        return true;
    }

    public string GetGameAuthToken()
    {
        return null;
    }

    public long GetUserId()
    {
        return 0;
    }
}

public class SollenexStats
{
    public void Submit(string statName, int value)
    {
        Debug.Log("Sollenex stat " + statName + " = " + value);
    }
}
