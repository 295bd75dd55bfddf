/*
 * Exposes a game server's HTTP endpoints as Unity coroutines, all routed through one SynapseServer
 * held in _server. Almost every method builds a Hashtable of arguments, asks _server for a WWW
 * request, yields it so the running coroutine waits for completion, and then checks the result
 * with IsResponseValid. On failure a Messenger event is broadcast and the coroutine ends without
 * calling back. On success the body is parsed into a JSONObject, wrapped in a typed response
 * object and handed to the caller's callback. Iterator bodies are deferred, so no request is
 * issued until the caller runs the returned IEnumerator, for example with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Tyrant.Utils;

/// <summary>
/// Implements IGameService by giving each game action its own coroutine method; the methods share
/// no state other than _server.
/// </summary>
public class TyrantMobileService: IGameService
{
    /// <summary>
    /// The single server wrapper used by every call; it is assigned only in the constructors and
    /// never replaced.
    /// </summary>
    private SynapseServer _server;

    /// <summary>
    /// Creates the server wrapper without passing any credentials to it, so SetCredentials is the
    /// only way to give it any afterwards.
    /// </summary>
    public TyrantMobileService(string url)
    {
        _server = new SynapseServer(url);
    }

    /// <summary>
    /// Builds the same wrapper as the one-argument constructor, then goes through SetCredentials so
    /// both paths forward credentials the same way.
    /// </summary>
    public TyrantMobileService(string url, string userID, string password)
    {
        _server = new SynapseServer(url);
        SetCredentials(userID, password);
    }

    /// <summary>
    /// Only forwards to _server; calls issued afterwards go through the same object, so it has to
    /// run before the requests that need the credentials are started.
    /// </summary>
    public void SetCredentials(string userID, string password)
    {
        _server.SetCredentials(userID, password);
    }

    /// <summary>
    /// Checks the transport error first, so a failed request is reported as CONNECTION_WWW_ERROR
    /// even if some text arrived. A null or empty body is reported as CONNECTION_BAD_RESPONSE. Any
    /// non-empty body passes, even if it is not valid JSON or holds a server-side error. Because
    /// every caller does yield break on false, these broadcasts are the only signal of failure; the
    /// callback is never invoked.
    /// </summary>
    bool IsResponseValid(WWW www)
    {
        if (www.error != null)
        {
            Messenger<string>.Broadcast("CONNECTION_WWW_ERROR", www.error);
            return false;
        }

        if (string.IsNullOrEmpty(www.text))
        {
            Messenger<string>.Broadcast("CONNECTION_BAD_RESPONSE", www.text);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Generic path used by all the guild methods at the end of the class: it logs the raw body and
    /// hands the callback an untyped APIResponse, leaving the caller to read fields from it.
    /// </summary>
    public IEnumerator callAPI(string apiName, Hashtable args, APICallback callback)
    {
        WWW www = _server.CallAPI(apiName, args);
        yield return www;

        if (!IsResponseValid(www)) yield break;

        Debug.Log("API:" + apiName + " responded with: " + www.text);

        // No parse check happens here; whatever JSONObject makes of a malformed body is passed on
        // to the response constructor.
        var json = new JSONObject(www.text);

        APIResponse response = new APIResponse(json);

        callback(response);
    }

    /// <summary>
    /// Sends the device model and OS string from SystemInfo with the init call and delivers the
    /// reply as an InitResponse.
    /// </summary>
    public IEnumerator InitGame(CallbackInitGame callback)
    {
        Hashtable args = new Hashtable();
        args.Add("device_type", SystemInfo.deviceModel);
        args.Add("os_version", SystemInfo.operatingSystem);

        WWW www = _server.CallAPI("init", args);
        yield return www;

        if (!IsResponseValid(www)) yield break;

        Debug.Log("init responsed with: " + www.text);

        var json = new JSONObject(www.text);

        InitResponse response = new InitResponse(json);

        callback(response);
    }

    /// <summary>
    /// Fire-and-forget: there is no callback, so the caller learns nothing beyond the log line and
    /// the failure broadcasts from IsResponseValid.
    /// </summary>
    public IEnumerator setDeviceToken(string deviceToken)
    {
        Hashtable args = new Hashtable();
        args.Add("device_token", deviceToken);

        WWW www = _server.CallAPI("setDeviceToken", args);
        yield return www;

        if (!IsResponseValid(www)) yield break;

        Debug.Log("set device token responsed with: " + www.text);
    }

    /// <summary>
    /// Sends no arguments but reuses InitResponse and CallbackInitGame, so a handler written for
    /// InitGame can also take the update reply.
    /// </summary>
    public IEnumerator UpdateGame(CallbackInitGame callback)
    {
        WWW www = _server.CallAPI("update", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        Debug.Log("update responsed with: " + www.text);

        var json = new JSONObject(www.text);

        InitResponse response = new InitResponse(json);

        callback(response);
    }

    /// <summary>
    /// The int value is stored in the Hashtable as-is; how it is encoded on the wire is left to
    /// SynapseServer.CallAPI.
    /// </summary>
    public IEnumerator SetUserFlag(string flag, int value, CallbackSetUserFlag callback)
    {
        Hashtable args = new Hashtable();
        args.Add("flag", flag);
        args.Add("value", value);

        WWW www = _server.CallAPI("setUserFlag", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        var json = new JSONObject(www.text);

        SetUserFlagResponse response = new SetUserFlagResponse(json);

        callback(response);
    }

    public IEnumerator UseDailyBonus(CallbackUseDailyBonus callback)
    {
        WWW www = _server.CallAPI("useDailyBonus", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        var json = new JSONObject(www.text);

        UseDailyBonusResponse response = new UseDailyBonusResponse(json);

        callback(response);
    }

    /// <summary>
    /// This is the only request here that sends SystemInfo.deviceUniqueIdentifier as udid alongside
    /// the device model and OS.
    /// </summary>
    public IEnumerator GetUserAccount(CallbackGetUserAccount callback)
    {
        Hashtable args = new Hashtable();
        args.Add("udid", SystemInfo.deviceUniqueIdentifier);
        args.Add("device_type", SystemInfo.deviceModel);
        args.Add("os_version", SystemInfo.operatingSystem);

        // This is the only call in the class that passes a third argument (true) to CallAPI.
        WWW www = _server.CallAPI("getUserAccount", args, true);
        yield return www;

        if (!IsResponseValid(www)) yield break;

        Debug.Log("get user account responded with: " + www.text);

        var json = new JSONObject(www.text);

        GetUserAccountResponse response = new GetUserAccountResponse(json);

        callback(response);
    }

    public IEnumerator GetVersionNumber(CallbackGetVersionNumber callback)
    {
        WWW www = _server.CallAPI("getVersionNumber", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        Debug.Log("get version number responded with: " + www.text);

        var json = new JSONObject(www.text);

        GetVersionResponse response = new GetVersionResponse(json);
        callback(response);
    }

    public IEnumerator GetUserData(CallbackGetUserData callback)
    {
        WWW www = _server.CallAPI("getUserData", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        var json = new JSONObject(www.text);

        GetUserDataResponse response = new GetUserDataResponse(json);

        callback(response);
    }

    /// <summary>
    /// No callback: the event is sent and only failures surface, through the broadcasts in
    /// IsResponseValid.
    /// </summary>
    public IEnumerator LogEvent(string eventName, string subcat, string item_id)
    {
        Hashtable args = new Hashtable();
        args.Add("category", eventName);
        args.Add("sub_category", subcat);
        args.Add("item_id", item_id);
        WWW www = _server.CallAPI("recordEvent", args);
        yield return www;

        if (!IsResponseValid(www)) yield break;
    }

    /// <summary>
    /// Adds category to the caller's own Hashtable, so it must not already hold that key, because
    /// Hashtable.Add throws on a duplicate. Passing the same table to this method twice therefore
    /// fails the second time. The Add runs only when the coroutine starts, not at the call.
    /// </summary>
    public IEnumerator LogEvent(string eventName, Hashtable args)
    {
        args.Add("category", eventName);
        WWW www = _server.CallAPI("recordEvent", args);
        yield return www;

        if (!IsResponseValid(www)) yield break;
    }

    public IEnumerator GetUserCards(CallbackGetUserCards callback)
    {
        WWW www = _server.CallAPI("getUserCards", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        GetUserCardsReponse response = new GetUserCardsReponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator GetUserDecks(CallbackGetUserDecks callback)
    {
        WWW www = _server.CallAPI("getUserDecks", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        GetUserDecksReponse response = new GetUserDecksReponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// Collapses the card list into per-card counts and sends them as a hand-built JSON-style
    /// string. For example, cards [5, 5, 9] become "5" counted 2 and "9" counted 1, giving
    /// {"5":"2","9":"1"}. The key order follows Hashtable enumeration, not the list order. An empty
    /// list yields "{}".
    /// </summary>
    public IEnumerator SetDeckCards(int deckID, int commanderID, List<int> cards, bool makeActive, CallbackSetDeck callback)
    {
        Hashtable args = new Hashtable();

        Hashtable cardAggregate = new Hashtable();
        foreach (int cardID in cards)
        {
            // The quotes are part of the key so that writing card.Key straight into the string
            // gives a quoted JSON key.
            string cardKey = "\"" + cardID + "\"";
            // The first sighting of an ID inserts 0, and the line after adds 1, so every ID ends
            // with its number of occurrences. The value is a boxed int, hence the cast.
            if (!cardAggregate.ContainsKey(cardKey))
                cardAggregate.Add(cardKey, 0);
            cardAggregate[cardKey] = (int) cardAggregate[cardKey] + 1;
        }

        string cardArray = "{";
        foreach (DictionaryEntry card in cardAggregate)
        {
            // Each count is wrapped in quotes, so counts are sent as strings, and every entry ends
            // with a comma that is trimmed below.
            cardArray += card.Key + ":\"" + card.Value + "\"" + ",";
        }
        // Only strips a comma when at least one card was written, so an empty list still closes
        // cleanly as "{}".
        if (cardArray.EndsWith(","))
            cardArray = cardArray.Substring(0, cardArray.Length-1);
        cardArray += "}";

        args.Add("deck_id", deckID);
        args.Add("commander_id", commanderID);
        // The aggregate goes over as the single string built above, not as a nested table.
        args.Add("cards", cardArray);
        // makeActive is sent as 1 or 0 under activeYN.
        args.Add("activeYN", makeActive ? 1 : 0);

        WWW www = _server.CallAPI("setDeckCards", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        SetDeckResponse response = new SetDeckResponse(new JSONObject(www.text));

        callback(response);
    }
 
    public IEnumerator SetActiveDeck(int deckID, CallbackSetActiveDeck callback)
    {
        Hashtable args = new Hashtable();
        args.Add("deck_id", deckID);

        WWW www = _server.CallAPI("setActiveDeck", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        SetActiveDeckResponse response = new SetActiveDeckResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// StartMission, StartHunting and StartRevenge all deliver a StartBattleResponse through
    /// CallbackStartBattle, so one battle-start handler can serve all three.
    /// </summary>
    public IEnumerator StartMission(int missionID, CallbackStartBattle callback)
    {
        Hashtable args = new Hashtable();
        args.Add("mission_id", missionID);

        WWW www = _server.CallAPI("startMission", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        StartBattleResponse response = new StartBattleResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator GetHuntingRivals(CallbackGetRivals callback)
    {
        WWW www = _server.CallAPI("getHuntingTargets", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        GetRivalsResponse response = new GetRivalsResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// Produces the same GetRivalsResponse as GetHuntingRivals, so the refreshed target list can go
    /// through the same handler.
    /// </summary>
    public IEnumerator BuyRivalsRefresh(CallbackGetRivals callback)
    {
        WWW www = _server.CallAPI("buyRivalsRefresh", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        GetRivalsResponse response = new GetRivalsResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator StartHunting(string targetID, CallbackStartBattle callback)
    {
        Hashtable args = new Hashtable();
        args.Add("target_user_id", targetID);

        WWW www = _server.CallAPI("startHuntingBattle", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        StartBattleResponse response = new StartBattleResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator GetBattleReports(CallbackGetReports callback)
    {
        WWW www = _server.CallAPI("getBattleReports", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        GetReportsResponse response = new GetReportsResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// The timestamp is sent as the caller's string, unchanged, next to the target ID.
    /// </summary>
    public IEnumerator StartRevenge(string targetID, string timestamp, CallbackStartBattle callback)
    {
        Hashtable args = new Hashtable();
        args.Add("target_user_id", targetID);
        args.Add("timestamp", timestamp);

        WWW www = _server.CallAPI("startRevengeBattle", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        StartBattleResponse response = new StartBattleResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// The items list comes back as a CraftItemResponse, the same type CraftItem and
    /// UnlockCommander use, so one CallbackCraftItem handler can serve all three.
    /// </summary>
    public IEnumerator GetItems(CallbackCraftItem callback)
    {
        WWW www = _server.CallAPI("getUserItems", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        CraftItemResponse response = new CraftItemResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator CraftItem(int itemID, CallbackCraftItem callback)
    {
        Hashtable args = new Hashtable();
        args.Add("item_id", itemID);

        WWW www = _server.CallAPI("craftItem", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        CraftItemResponse response = new CraftItemResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator StartArena(CallbackStartArena callback)
    {
        WWW www = _server.CallAPI("startArena", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        StartArenaResponse response = new StartArenaResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator CancelArena(CallbackCancelArena callback)
    {
        WWW www = _server.CallAPI("cancelArena", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        CancelArenaResponse response = new CancelArenaResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator UpdateArena(CallbackUpdateArena callback)
    {
        WWW www = _server.CallAPI("updateArena", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        UpdateArenaResponse response = new UpdateArenaResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator SetPlayerName(string name, CallbackSetPlayerName callback)
    {
        Hashtable args = new Hashtable();
        args.Add("name", name);

        WWW www = _server.CallAPI("setUserName", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        Debug.Log("set player name responded with: " + www.text);

        SetPlayerNameResponse response = new SetPlayerNameResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator GetArenaData(CallbackGetArenaData callback)
    {
        WWW www = _server.CallAPI("getArenaData", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        GetArenaDataResponse response = new GetArenaDataResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// All three filters are passed through as strings without checks; the reply is a
    /// GetRankingResponse.
    /// </summary>
    public IEnumerator GetBoardData(string board, string period, string rankType, CallbackGetRanking callback)
    {
        Hashtable args = new Hashtable();
        args.Add("board", board);
        args.Add("period", period);
        args.Add("rank_type", rankType);

        WWW www = _server.CallAPI("getBoardData", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        GetRankingResponse response = new GetRankingResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// battleID is a long while hostID is an int; skipAnimations is sent as 1 or 0 under skip.
    /// </summary>
    public IEnumerator PlayCard(int hostID, long battleID, int cardUID, bool skipAnimations, CallbackPlayCard callback)
    {
        Hashtable args = new Hashtable();
        args.Add("host_id", hostID);
        args.Add("battle_id", battleID);
        args.Add("card_uid", cardUID);
        args.Add("skip", skipAnimations ? 1 : 0);

        WWW www = _server.CallAPI("playCard", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        var jsonObj = new JSONObject(www.text);
        PlayCardResponse response = new PlayCardResponse(jsonObj);

        callback(response);
    }

    /// <summary>
    /// Identifies the battle by the same hostID and battleID pair that PlayCard sends.
    /// </summary>
    public IEnumerator GetBattleResults(int hostID, long battleID, CallbackGetBattleResults callback)
    {
        Hashtable args = new Hashtable();
        args.Add("host_id", hostID);
        args.Add("battle_id", battleID);
        
        WWW www = _server.CallAPI("getBattleResults", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        GetBattleResultsResponse response = new GetBattleResultsResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator ForfeitBattle(int hostID, long battleID, CallbackForfeitBattle callback)
    {
        Hashtable args = new Hashtable();
        args.Add("host_id", hostID);
        args.Add("battle_id", battleID);
        
        WWW www = _server.CallAPI("forfeitBattle", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        ForfeitBattleResponse response = new ForfeitBattleResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// BuyPackGold and BuyPackTokens differ only in endpoint name and share BuyPackResponse.
    /// </summary>
    public IEnumerator BuyPackGold(int packID, CallbackBuyPack callback)
    {
        Hashtable args = new Hashtable();
        args.Add("pack_id", packID);

        WWW www = _server.CallAPI("buyPackGold", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        BuyPackResponse response = new BuyPackResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator BuyPackTokens(int packID, CallbackBuyPack callback)
    {
        Hashtable args = new Hashtable();
        args.Add("pack_id", packID);

        WWW www = _server.CallAPI("buyPackTokens", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        BuyPackResponse response = new BuyPackResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// The energy, stamina and shield purchases all take no arguments and all produce a
    /// BuyRefillResponse.
    /// </summary>
    public IEnumerator BuyEnergyRefillTokens(CallbackBuyRefill callback)
    {
        WWW www = _server.CallAPI("buyEnergyRefillTokens", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        BuyRefillResponse response = new BuyRefillResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator BuyStaminaRefillTokens(CallbackBuyRefill callback)
    {
        WWW www = _server.CallAPI("buyStaminaRefillTokens", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        BuyRefillResponse response = new BuyRefillResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// The shield purchase also goes through CallbackBuyRefill and BuyRefillResponse, like the
    /// refill purchases above.
    /// </summary>
    public IEnumerator BuyShield(CallbackBuyRefill callback)
    {
        WWW www = _server.CallAPI("buyShield", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        BuyRefillResponse response = new BuyRefillResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// inDeck is an int passed through unchanged; the reply type is shared with FuseCard.
    /// </summary>
    public IEnumerator UpgradeCard(int cardID, int inDeck, CallbackUpgradeCard callback)
    {
        Hashtable args = new Hashtable();
        args.Add("card_id", cardID);
        args.Add("in_deck", inDeck);

        WWW www = _server.CallAPI("upgradeCard", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        UpgradeCardResponse response = new UpgradeCardResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator SalvageCard(int cardID, CallbackSalvageCard callback)
    {
        Hashtable args = new Hashtable();
        args.Add("card_id", cardID);

        WWW www = _server.CallAPI("salvageCard", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        SalvageCardResponse response = new SalvageCardResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// Reuses UpgradeCardResponse and CallbackUpgradeCard, so fusing and upgrading reach the caller
    /// in the same shape.
    /// </summary>
    public IEnumerator FuseCard(int cardID, CallbackUpgradeCard callback)
    {
        Hashtable args = new Hashtable();
        args.Add("card_id", cardID);

        WWW www = _server.CallAPI("fuseCard", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        UpgradeCardResponse response = new UpgradeCardResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// The parameter named cardID is sent under commander_id, and the reply is read as a
    /// CraftItemResponse.
    /// </summary>
    public IEnumerator UnlockCommander(int cardID, CallbackCraftItem callback)
    {
        Hashtable args = new Hashtable();
        args.Add("commander_id", cardID);

        WWW www = _server.CallAPI("unlockCommander", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        CraftItemResponse response = new CraftItemResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator BuyUpgrade(int upgradeID, CallbackBuyUpgrade callback)
    {
        Hashtable args = new Hashtable();
        args.Add("upgrade_id", upgradeID);

        WWW www = _server.CallAPI("buyUpgrade", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        BuyUpgradeResponse response = new BuyUpgradeResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// The expected cost is sent along with the item type and ID; this method does no price check
    /// of its own.
    /// </summary>
    public IEnumerator BuyStorePromoGold(int itemType, int itemID, int expectedCost, CallbackBuyStorePromoItem callback)
    {
        Hashtable args = new Hashtable();
        args.Add("item_type", itemType);
        args.Add("item_id", itemID);
        args.Add("expected_cost", expectedCost);

        WWW www = _server.CallAPI("buyStorePromoGold", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        BuyStorePromoItemResponse response = new BuyStorePromoItemResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator BuyStorePromoTokens(int itemType, int itemID, int expectedCost, CallbackBuyStorePromoItem callback)
    {
        Hashtable args = new Hashtable();
        args.Add("item_type", itemType);
        args.Add("item_id", itemID);
        args.Add("expected_cost", expectedCost);

        WWW www = _server.CallAPI("buyStorePromoTokens", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        BuyStorePromoItemResponse response = new BuyStorePromoItemResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator GetStoreData(CallbackGetStoreData callback)
    {
        WWW www = _server.CallAPI("getStoreData", null);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        GetStoreDataResponse response = new GetStoreDataResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// This overload and the two below all hit verifyPurchase and differ only in which fields they
    /// add. This one passes receiptData as given, so a null value stays null in the Hashtable.
    /// </summary>
    public IEnumerator VerifyPurchase(string platform, string receiptData, CallbackVerifyPurchase callback)
    {
        Hashtable args = new Hashtable();
        args.Add("platform", platform);
        args.Add("receipt_data", receiptData);

        Debug.Log("verify purchase.... " + platform);

        WWW www = _server.CallAPI("verifyPurchase", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        Debug.Log("verify purchase responded with: " + www.text);

        VerifyPurchaseResponse response = new VerifyPurchaseResponse(new JSONObject(www.text));

        callback(response);
    }

    public IEnumerator VerifyPurchase(string platform, string receiptData, string signature, CallbackVerifyPurchase callback)
    {
        Hashtable args = new Hashtable();
        args.Add("platform", platform);
        // Concatenating with string.Empty turns a null argument into "", so receipt_data and
        // signature are always non-null strings in this overload.
        args.Add("receipt_data", string.Empty + receiptData);
        args.Add("signature", string.Empty + signature);

        Debug.Log("*** Verifying purchase platform=" + platform);

        WWW www = _server.CallAPI("verifyPurchase", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        Debug.Log("verify purchase responded with: " + www.text);

        VerifyPurchaseResponse response = new VerifyPurchaseResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// Adds token and applies the same null-to-empty conversion to receipt_data, token and
    /// signature.
    /// </summary>
    public IEnumerator VerifyPurchase(string platform, string receiptData, string token, string signature, CallbackVerifyPurchase callback)
    {
        Hashtable args = new Hashtable();
        args.Add("platform", platform);
        args.Add("receipt_data", string.Empty + receiptData);
        args.Add("token", string.Empty + token);
        args.Add("signature", string.Empty + signature);

        Debug.Log("*** Verifying purchase platform=" + platform);

        WWW www = _server.CallAPI("verifyPurchase", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        Debug.Log("verify purchase responded with: " + www.text);

        VerifyPurchaseResponse response = new VerifyPurchaseResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// Sends only the platform string and logs the reply before wrapping it.
    /// </summary>
    public IEnumerator GetPurchaseIdentifiers(string platform, CallbackGetPurchaseIdentifiers callback)
    {
        Hashtable args = new Hashtable();
        args.Add("platform", platform);

        WWW www = _server.CallAPI("getPurchaseIdentifiers", args);

        yield return www;

        if (!IsResponseValid(www)) yield break;

        Debug.Log("get purchase identifiers responded with: " + www.text);

        GetPurchaseIdentifiersResponse response = new GetPurchaseIdentifiersResponse(new JSONObject(www.text));

        callback(response);
    }

    /// <summary>
    /// This guild method and the ones below are not iterators themselves. They build their
    /// Hashtable as soon as they are called and return the iterator from callAPI, so the request
    /// still waits until that iterator is run.
    /// </summary>
    public IEnumerator createGuild(string name, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("faction_name", name);
        return callAPI("createFaction", args, callback);
    }

    /// <summary>
    /// Passes an empty Hashtable rather than null, unlike the typed no-argument methods above.
    /// </summary>
    public IEnumerator leaveGuild(APICallback callback)
    {
        Hashtable args = new Hashtable();
        return callAPI("leaveFaction", args, callback);
    }

    public IEnumerator setGuildMessage(string message, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("text", message);
        return callAPI("setFactionMessage", args, callback);
    }

    public IEnumerator setGuildSettings(int recruitmentStatus, int minRating, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("recruitment_status", recruitmentStatus);
        args.Add("min_rating", minRating);
        return callAPI("setFactionSettings", args, callback);
    }

    public IEnumerator loadTopGuilds(APICallback callback)
    {
        Hashtable args = new Hashtable();
        return callAPI("getTopFactions", args, callback);
    }

    public IEnumerator loadRecruitingGuilds(APICallback callback)
    {
        Hashtable args = new Hashtable();
        return callAPI("getRecruitingFactions", args, callback);
    }

    /// <summary>
    /// An empty search sends no name field at all, which leaves the filter unset. search must be
    /// non-null, because .Length is read on it.
    /// </summary>
    public IEnumerator loadRecruits(string search, APICallback callback)
    {
        Hashtable args = new Hashtable();
        if (search.Length > 0) args.Add("name", search);
        return callAPI("getUsersLFG", args, callback);
    }

    public IEnumerator invitePlayer(string user_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("target_user_id", user_id);
        return callAPI("sendFactionInvite", args, callback);
    }

    public IEnumerator kickPlayer(string user_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("target_user_id", user_id);
        return callAPI("kickFactionMember", args, callback);
    }

    public IEnumerator promotePlayer(string user_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("target_user_id", user_id);
        return callAPI("assignFactionLeader", args, callback);
    }

    /// <summary>
    /// last_activity_id is a long; getGuildNews and updateGuild send the same single argument to
    /// different endpoints.
    /// </summary>
    public IEnumerator getGuildNews(long last_activity_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("last_activity_id", last_activity_id);
        return callAPI("getFactionNews", args, callback);
    }

    public IEnumerator updateGuild(long last_activity_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("last_activity_id", last_activity_id);
        return callAPI("updateFaction", args, callback);
    }
    
    /// <summary>
    /// Sends the chat text together with last_activity_id, the same counter that getGuildNews and
    /// updateGuild send.
    /// </summary>
    public IEnumerator sendFactionChat(string message, long last_activity_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("chat", message);
        args.Add("last_activity_id", last_activity_id);
        return callAPI("sendFactionMessage", args, callback);
    }

    /// <summary>
    /// joinGuild and acceptGuildInvite both send only faction_id as a string, to different
    /// endpoints.
    /// </summary>
    public IEnumerator joinGuild(string guildID, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("faction_id", guildID);
        return callAPI("joinFaction", args, callback);
    }

    public IEnumerator acceptGuildInvite(string guildID, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("faction_id", guildID);
        return callAPI("acceptFactionInvite", args, callback);
    }
}
