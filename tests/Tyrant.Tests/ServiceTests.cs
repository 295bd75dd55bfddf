/*
 * Each test runs a TyrantMobileService call as a coroutine against an HttpListener on a free
 * loopback port, reads the form the call posted, answers with a chosen status and body, then
 * checks what reaches the call's callback or the error broadcast. The constructor claims the port
 * and starts listening. Exchange waits for exactly one request, so each call needs its own
 * Exchange. Dispose closes the listener and resets EngineLoop, which every test steps, before the
 * next test builds its own.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using UnityEngine;
using Xunit;

namespace Tyrant.Tests
{
    // The game's calls as TyrantMobileService sends them through SynapseServer, answered by a
    // listener on loopback, and the battle reply they bring back.
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// Coroutines need a component to run on; this empty one serves only that purpose.
        /// </summary>
        class Host : MonoBehaviour { }

        readonly HttpListener listener = new HttpListener();
        readonly string url;

        public ServiceTests()
        {
            // Binding to port 0 lets the system pick a free port; the probe is stopped at once so
            // the HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            // HttpListener prefixes must end in "/", which the url already does.
            listener.Prefixes.Add(url);
            listener.Start();
        }

        public void Dispose()
        {
            listener.Close();
            EngineLoop.Reset();
        }

        // Runs the call as a coroutine until its request arrives, answers it, and returns the
        // request's method, path and form.
        NameValueCollection Exchange(IEnumerator call, int status, string reply)
        {
            // Waiting for the request starts before the coroutine, so a request sent on its first
            // step is not missed.
            Task<HttpListenerContext> request = listener.GetContextAsync();
            // Kept across screen loads, as the managers that run the game's calls are.
            Host host = new GameObject("Host").AddComponent<Host>();
            UnityEngine.Object.DontDestroyOnLoad(host.gameObject);
            host.StartCoroutine(call);
            // The coroutine only advances while EngineLoop is stepped, so the request can only
            // arrive inside RunUntil, which allows up to 10 seconds.
            Assert.True(EngineLoop.RunUntil(() => request.IsCompleted, 10f));

            HttpListenerContext context = request.Result;
            // The body is parsed as a URL-encoded form, and absent fields read back as null, which
            // the account check relies on.
            NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            // Method and path share the collection under "method" and "path", so a posted field
            // with either name would be overwritten.
            form["method"] = context.Request.HttpMethod;
            form["path"] = context.Request.Url.AbsolutePath;
            byte[] body = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(body, 0, body.Length);
            // Closing sends the reply, and the call reads it on later steps, so callback checks
            // must keep stepping the loop after Exchange returns.
            context.Response.Close();
            return form;
        }

        // Turns keyed "1", "2", numbers sent as strings, 0/1 flags, no defend_deck list, and a
        // reward with stars.
        const string BattleReply = @"{""result"":true,""version"":""1"",""time"":1700000000,""battle_data"":{
            ""battle_id"":""90000000001"",""host_id"":""101"",""host_is_attacker"":1,
            ""attack_commander"":1001,""attack_deck"":{""1"":""10"",""2"":20},""enemy_size"":""3"",
            ""turn"":{
              ""1"":{""draws"":[1,""2""],""plays"":[{""card_uid"":""1""}],
                     ""actions"":[{""card_uid"":1,""skill_id"":""0"",""targets"":[""-2""],""value"":""2""}]},
              ""2"":{""draws"":[3]}},
            ""card_map"":{""1"":""10"",""-2"":1011},
            ""winner"":1,
            ""rewards"":[{""gold"":""25"",""stars"":[{""star"":1,""achieved"":1},{""star"":2,""achieved"":""0""}]}]}}";

        [Fact]
        public void CallsPostFormsWithCredentialsButTheAccountCallAndReadTheBattleReply()
        {
            using (TestGame game = TestGame.Boot())
            {
                TyrantMobileService service = new TyrantMobileService(url);
                service.SetCredentials("101", "secret");

                PlayCardResponse played = null;
                // PlayCard only builds the coroutine; nothing is sent until Exchange starts it.
                NameValueCollection form = Exchange(service.PlayCard(101, 90000000001L, 7, true, r => played = r), 200, BattleReply);
                Assert.Equal("POST /api/playCard", form["method"] + " " + form["path"]);
                // The credentials from SetCredentials come first, and the true skip flag is posted
                // as "1".
                Assert.Equal(new[] { "101", "secret", "101", "90000000001", "7", "1" },
                    new[] { form["user_id"], form["password"], form["host_id"], form["battle_id"], form["card_uid"], form["skip"] });
                Assert.True(game.RunUntil(() => played != null));

                ServiceCombatData battle = played.BattleData;
                Assert.Equal(90000000001L, battle.BattleID);
                Assert.True(battle.HostIsAttacker && battle.HasOutcome && battle.IsWinner);
                Assert.Equal(3, battle.EnemySize);
                // defend_deck is missing from the reply, and the result is an empty list, not
                // null.
                Assert.Empty(battle.DefendDeck);
                // Turns keyed "1" and "2" come back as a list in key order.
                Assert.Equal(new[] { 1, 2 }, battle.Turns.ConvertAll(t => t.Turn));
                ServiceCombatTurnData first = battle.Turns[0];
                Assert.Equal(new[] { 1, 2 }, first.Draws.ConvertAll(d => d.CardUID));
                Assert.Equal(1, first.Plays[0].CardUID);
                Assert.Equal(new[] { -2 }, first.Actions[0].Targets);
                Assert.Equal(2, first.Actions[0].Value);
                Assert.Empty(battle.Turns[1].Plays);
                Assert.Equal(new[] { "1:10", "-2:1011" }, battle.CardMap.ConvertAll(c => c.CardUID + ":" + c.CardID));
                Assert.Equal(25, battle.Rewards[0].Gold);
                // achieved is 1 as a number and "0" as a string, and both become booleans.
                Assert.Equal(new[] { true, false }, battle.Rewards[0].Stars.ConvertAll(s => s.Achieved));

                GetUserAccountResponse account = null;
                form = Exchange(service.GetUserAccount(r => account = r), 200, @"{""result"":true,""version"":""1"",""new_user"":""102""}");
                Assert.Equal("/api/getUserAccount", form["path"]);
                // The account call sends the device's udid in place of the user id and password.
                Assert.Null(form["user_id"]);
                Assert.Null(form["password"]);
                Assert.Equal(SystemInfo.deviceUniqueIdentifier, form["udid"]);
                Assert.True(game.RunUntil(() => account != null));
                Assert.Equal("102", account.NewUser);
            }
        }

        // A deck slot upgrade reply whose store_upgrades has no deck slot entry: no slot to buy.
        [Fact]
        public void UpgradeReplyWithNoDeckSlotEntryOffersNoSlot()
        {
            using (TestGame game = TestGame.Boot())
            {
                BuyUpgradeResponse bought = null;
                Exchange(new TyrantMobileService(url).BuyUpgrade(7, r => bought = r), 200,
                    @"{""result"":true,""version"":""1"",""user_data"":{},""store_upgrades"":{}}");
                Assert.True(game.RunUntil(() => bought != null, 10f));
                // With an empty store_upgrades object, neither the gold offer nor the other offer
                // can be bought.
                Assert.False(bought.DeckSlotGoldUpgrade.CanPurchase || bought.DeckSlotWBUpgrade.CanPurchase);
            }
        }

        [Fact]
        public void ErrorStatusBroadcastsConnectionError()
        {
            string error = null;
            Callback<string> onError = message => error = message;
            // The listener is added before the call runs, so the broadcast cannot come before it.
            Messenger<string>.AddListener("CONNECTION_WWW_ERROR", onError);
            try
            {
                bool called = false;
                Exchange(new TyrantMobileService(url).UseDailyBonus(r => called = true), 500, "{}");
                // There is no TestGame here, so the bare EngineLoop is stepped.
                Assert.True(EngineLoop.RunUntil(() => error != null, 10f));
                // The message begins with the status code, here 500.
                Assert.StartsWith("500", error);
                // On an error status, the call's own callback is never run.
                Assert.False(called);
            }
            finally
            {
                // Removed in finally so that a failed assert leaves no listener to catch later
                // tests' errors.
                Messenger<string>.RemoveListener("CONNECTION_WWW_ERROR", onError);
            }
        }
    }
}
