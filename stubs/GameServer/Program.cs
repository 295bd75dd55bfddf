// Starts the stand-in game server: dotnet run --project stubs/GameServer -- <port> [options]
// (the options are GameServer.Configure's).
using System;
using System.Linq;
using System.Threading;

namespace StandInServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 0;
            using (GameServer server = new GameServer()) {
                string error = args.Length < 1 || !int.TryParse(args[0], out port) ? "no port given" : server.Configure(args.Skip(1).ToArray());
                if (error != null) {
                    Console.Error.WriteLine(error);
                    Console.Error.WriteLine("usage: dotnet run --project stubs/GameServer -- <port> [--event <from now> <for how long>] [--platform-link <platform>]");
                    return 1;
                }
                server.Start(port);
                Console.WriteLine("Game server listening on " + server.Url + " (Ctrl+C stops it)");
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
