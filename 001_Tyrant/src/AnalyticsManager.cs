/*
 * Collects analytics for the game and routes them to several outlets. Tracking events go out
 * immediately. A few of them are sent only once per install, using flags kept in PlayerPrefs.
 * Stats are submitted only when the stats API reports itself ready. Client events are buffered in
 * memory by addClientEvent, and popClientEvents drains them as a JSON array. Startup must run
 * before any client event is added, because that is where the buffer is created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Analytics Manager")]
public class AnalyticsManager : GameManager {
    const string devKey = "DEV_ANALYTICS_KEY_PLACEHOLDER";
    const string liveKey = "LIVE_ANALYTICS_KEY_PLACEHOLDER";
    const string _clientID = "ADX_CLIENT_ID_PLACEHOLDER";

    /// <summary>
    /// Null until Startup runs, so addClientEvent or hasClientEvents called earlier would throw.
    /// </summary>
    private List<ClientAnalyticsEvent> clientEvents;

	public override void Startup() {
        StartSession();
        _status = TManagerStatus.Started;
        clientEvents = new List<ClientAnalyticsEvent>();
	}
	
	public override void Shutdown() {
		_status = TManagerStatus.Shutdown;
	}

    /// <summary>
    /// Adds to the caller's dictionary and returns that same instance. Dictionary.Add throws if any
    /// of these keys is already present.
    /// </summary>
    protected Dictionary<string,string> AddStandardParams(Dictionary<string,string> parameters){
        parameters.Add("current_time",System.DateTime.Now.ToString());
        parameters.Add("num_missions_completed", Managers.Player.MaxMissionCompleted.ToString());
        parameters.Add("num_cards_owned", Managers.Deck.GetTotalCardsOwned(true).ToString());
        parameters.Add("num_arena_battles", Managers.Player.ArenaBattles.ToString());
        parameters.Add("num_wb_purchased", Managers.Player.TokensBought.ToString());
        return parameters;
    }

    public void StartSession() {
    }

    public void LogEvent(string eventName) {
    }

    public void LogEvent(string eventName, Dictionary<string, string> parameters) {
    }

    public void LogTimedEvent(string eventName) {
    }

    public void LogTimedEvent(string eventName, Dictionary<string, string> parameters) {
    }
    public void EndTimedEvent(string eventName) {
    }
    public void EndTimedEvent(string eventName,Dictionary<string, string> parameters) {
    } 

    public void OnEndSession() {
    }

    /*** Cortex ***/
    public void logCortexEvent(string eventName, string subCategory, string item_id)
    {
        // These events are sent only once Managers.IsReady is true; earlier calls are dropped
        // rather than queued.
        if(Managers.IsReady)
            StartCoroutine(_service.LogEvent(eventName, subCategory, item_id));
    }
    public void logCortexEvent(string eventName, Hashtable args)
    {
        if(Managers.IsReady)
            StartCoroutine(_service.LogEvent(eventName, args));
    }

    /*** AdX ***/
    public void SendSimpleAdXEvent(string event_name, string numerical_value = "", string currency_code = "") {
        AdXTracking.SendAdXEvent(_clientID, event_name, numerical_value, currency_code);
    }

    /// <summary>
    /// Sends each event name at most once per install, because PlayerPrefs keeps an "adx_" + name
    /// flag set to 1 after the first send. For example, a second call with "Tutorial" finds
    /// adx_Tutorial == 1 and sends nothing.
    /// </summary>
    public void SendFilteredAdXEvent(string event_name) {
        if(PlayerPrefs.GetInt("adx_"+event_name, 0) != 1) {
            AdXTracking.SendAdXEvent(_clientID, event_name, string.Empty, string.Empty);
            PlayerPrefs.SetInt("adx_"+event_name, 1);
        }
    }

    public void SendPaymentEvent(string purchase_amount, string currency_code = "USD") {
        AdXTracking.SendAdXEvent(_clientID,
                                 "Sale",
                                 purchase_amount,
                                 currency_code);
        Fiksu.UploadPurchaseEvent(string.Empty,
                                  System.Convert.ToDouble(purchase_amount),
                                  currency_code);
    }

    /*** Sollenex ***/
    public void SendKongAPIStat (string statName, int statValue) {
        SollenexAPI kong = SollenexAPI.GetAPI();
        // Stats sent while the API is not ready are discarded, not retried.
        if (kong.IsReady()) {
            kong.Stats.Submit(statName, statValue);
        }
    }

    public void SendKongAPIStats(List<KeyValuePair<string, int>> stats) {
        SollenexAPI kong = SollenexAPI.GetAPI();
        if (kong.IsReady()) {
            foreach (KeyValuePair<string, int> stat in stats) {
                kong.Stats.Submit (stat.Key, stat.Value);
            }
        }
    }

	/// <summary>
	/// An itemID of 0 or less leaves the item unset, so toJSON omits the item key.
	/// </summary>
	public void addClientEvent(string eventType, bool isOpen = true, int itemID = 0) {
        ClientAnalyticsEvent myEvent = new ClientAnalyticsEvent(Managers.GameTime.seconds, eventType, isOpen);
		if (itemID > 0) myEvent.setItemID(itemID);
        clientEvents.Add(myEvent);
	}

	/// <summary>
	/// Joins each event's JSON with commas between them, giving for example "[{...},{...}]" for two
	/// events and "[]" for none. The buffer is then cleared, so each event is returned only once.
	/// </summary>
	public string popClientEvents() {
		int count = 0;
		string value = "[";
		foreach (ClientAnalyticsEvent myEvent in clientEvents) {
			value += myEvent.toJSON();
			
			count++;
			if (count < clientEvents.Count) value += ",";
		}
		
		value += "]";
		
		clientEvents.Clear();
		
		return value;
	}
	
	public bool hasClientEvents() {
		return clientEvents.Count > 0;
	}
}
