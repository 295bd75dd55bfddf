// Stands in for the game server: one process answering the game's calls over HTTP on 127.0.0.1.
// GET {base}assets/{file} serves the game's data files; POST {base}api/{name} with a form body
// (user_id, password and the call's arguments) answers a call from the players kept in memory.
// Each area of calls lives in a file of its own (GameServer.<Area>.cs) with a method Add<Area>Calls,
// called once in the constructor, that adds its handlers with Handle and may add fields to every
// init and update reply (initFields) or to every reply to a signed-in player (replyFields).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace StandInServer
{
    public partial class GameServer : IDisposable
    {
        // Sent on every reply: the game resets itself when it changes.
        public const string Version = "1";

        public readonly Definitions Data;
        public readonly Dictionary<int, Player> Players = new Dictionary<int, Player>();

        delegate JsonObject Handler(Request request);

        class Call
        {
            public Handler Handler;
            public bool SignedIn;
        }

        class Request
        {
            // The signed-in player; null only on a call that needs no sign-in.
            public Player Player;
            public NameValueCollection Args;

            public string Text(string name) { return Args[name] ?? string.Empty; }
            public int Int(string name) { return int.Parse(Args[name]); }
        }

        readonly Dictionary<string, Call> calls = new Dictionary<string, Call>();
        // Fields an area adds to every init and update reply, and to every reply to a signed-in player.
        readonly List<Action<Player, JsonObject>> initFields = new List<Action<Player, JsonObject>>();
        readonly List<Action<Player, JsonObject>> replyFields = new List<Action<Player, JsonObject>>();
        readonly string assetFolder = Path.Combine(AppContext.BaseDirectory, "assets");
        HttpListener listener;
        Thread loop;

        public GameServer()
        {
            Data = new Definitions(assetFolder);
            AddBuiltInPlayers();
            AddAccountCalls();
            AddBattleCalls();
            AddEconomyCalls();
            AddGuildCalls();
            AddRankingCalls();
            AddAchievementCalls();
            AddEventCalls();
        }

        // The start options that follow the port on the command line; returns what is wrong with
        // them, or null:
        //   --event <from now> <for how long>   schedules the special event (seconds; from now may be negative)
        //   --platform-link <platform>          this device's <platform> account is linked to a profile
        public string Configure(params string[] options)
        {
            for (int i = 0; i < options.Length; i++) {
                long fromNow, length;
                if (options[i] == "--event" && i + 2 < options.Length && long.TryParse(options[i + 1], out fromNow)
                    && long.TryParse(options[i + 2], out length) && length > 0) {
                    ScheduleEvent(fromNow, length);
                    i += 2;
                }
                else if (options[i] == "--platform-link" && i + 1 < options.Length)
                    LinkPlatform(options[++i]);
                else
                    return "unknown or incomplete option: " + options[i];
            }
            return null;
        }

        // The base URL the game is pointed at, e.g. http://127.0.0.1:8080/.
        public string Url { get; private set; }

        // Returns once the server listens on 127.0.0.1:port.
        public void Start(int port)
        {
            Url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            loop = new Thread(Listen) { IsBackground = true };
            loop.Start();
        }

        public void Stop()
        {
            if (listener == null)
                return;
            listener.Close();
            loop.Join();
            listener = null;
        }

        public void Dispose()
        {
            Stop();
        }

        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public Player FindPlayer(string userId)
        {
            int id;
            Player player;
            return int.TryParse(userId, out id) && Players.TryGetValue(id, out player) ? player : null;
        }

        void Handle(string name, Handler handler, bool signedIn = true)
        {
            calls[name] = new Call { Handler = handler, SignedIn = signedIn };
        }

        static JsonObject Fail(string message)
        {
            return new JsonObject { ["result"] = false, ["result_message"] = new JsonArray(message) };
        }

        // Requests are answered one at a time, so handlers need no locking.
        void Listen()
        {
            HttpListener current = listener;
            while (true) {
                HttpListenerContext context;
                try {
                    context = current.GetContext();
                }
                catch (Exception) {
                    return; // closed by Stop
                }
                try {
                    Serve(context);
                }
                catch (Exception e) {
                    Console.WriteLine(e); // e.g. the client went away before the reply
                }
            }
        }

        void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            int status = 404;
            string type = "text/plain";
            byte[] body = new byte[0];
            Call call;
            try {
                if (request.HttpMethod == "GET" && path.StartsWith("/assets/")) {
                    string file = Path.Combine(assetFolder, Path.GetFileName(path));
                    if (File.Exists(file)) {
                        status = 200;
                        type = "text/xml; charset=utf-8";
                        body = File.ReadAllBytes(file);
                    }
                }
                else if (request.HttpMethod == "POST" && path.StartsWith("/api/") && calls.TryGetValue(path.Substring(5), out call)) {
                    string form;
                    using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                        form = reader.ReadToEnd();
                    status = 200;
                    type = "application/json";
                    body = Encoding.UTF8.GetBytes(Answer(call, HttpUtility.ParseQueryString(form)).ToJsonString());
                }
            }
            catch (Exception e) {
                Console.WriteLine(e);
                status = 500;
            }
            Console.WriteLine(request.HttpMethod + " " + path + " " + status);
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        JsonObject Answer(Call call, NameValueCollection form)
        {
            Player player = FindPlayer(form["user_id"]);
            if (player != null && player.Password != form["password"])
                player = null;

            JsonObject reply;
            if (player == null && call.SignedIn) {
                // The game marks its version invalid on this field, resets and signs in again.
                reply = Fail("Invalid credentials.");
                reply["invalid_credentials"] = 1;
            }
            else {
                if (player != null)
                    Recharge(player);
                reply = call.Handler(new Request { Player = player, Args = form });
                if (player != null)
                    foreach (Action<Player, JsonObject> add in replyFields)
                        add(player, reply);
            }

            if (!reply.ContainsKey("result"))
                reply["result"] = true;
            if (!reply.ContainsKey("result_message"))
                reply["result_message"] = new JsonArray();
            reply["version"] = Version;
            reply["time"] = Now();
            return reply;
        }
    }
}
