using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using Example;
using StandInServer;
using UnityEngine;

namespace Tyrant.Tests
{
    // Boots the game as example/ does, against a stand-in server of its own on a free loopback
    // port started with the given start options, and waits for its first screen. Use in a using
    // block: Dispose shuts the managers down, resets the engine and stops the server.
    public sealed class TestGame : IDisposable
    {
        public GameServer Server { get; private set; }

        // The server's record of the signed-in player.
        public StandInServer.Player ServerPlayer
        {
            get { return Server.FindPlayer(Managers.Authentication.UserID); }
        }

        public static TestGame Boot(params string[] serverOptions)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            TestGame game = new TestGame { Server = new GameServer() };
            string error = game.Server.Configure(serverOptions);
            if (error != null)
                throw new ArgumentException(error);
            game.Server.Start(port);
            PlayerPrefs.DeleteAll();
            EngineLoop.Reset();
            GameStart.Start(game.Server.Url);
            // The first screen's load clears what isn't kept across loads, so a test builds its
            // screen objects after it.
            if (!game.RunUntil(() => Managers.IsReady && Managers.ScreenMgr.CurrentScreen != TScreen.None)) {
                game.Dispose();
                throw new TimeoutException("the game did not reach its first screen");
            }
            return game;
        }

        // Steps the frame loop until the condition holds (true) or the time runs out (false).
        public bool RunUntil(Func<bool> condition, float timeoutSeconds = 20f)
        {
            return EngineLoop.RunUntil(condition, timeoutSeconds);
        }

        // The popup of exactly type T now on screen, or null: the screen manager moves a popup it
        // hides below the screen.
        public static T Shown<T>() where T : Popup
        {
            return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>()
                .SingleOrDefault(popup => popup.GetType() == typeof(T) && popup.transform.position.y != -1000);
        }

        // The player starts the game again: the device keeps what it saved (PlayerPrefs).
        public void Restart()
        {
            ShutDown();
            GameStart.Start(Server.Url);
        }

        // Another player's game, speaking to the server directly: the reply to the call.
        public JsonObject Call(string name, string form)
        {
            using (HttpClient http = new HttpClient()) {
                HttpResponseMessage reply = http.PostAsync(Server.Url + "api/" + name,
                    new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result;
                return JsonNode.Parse(reply.Content.ReadAsStringAsync().Result).AsObject();
            }
        }

        public void Dispose()
        {
            ShutDown();
            Server.Dispose();
        }

        // The managers' own shutdown (their Shutdown removes the listeners their Startup added,
        // which the static Messenger would otherwise keep for the next boot), then the engine's.
        static void ShutDown()
        {
            IEnumerator shutdown = Managers.ShutdownManagers();
            while (shutdown.MoveNext()) {
            }
            EngineLoop.Reset();
        }
    }
}
