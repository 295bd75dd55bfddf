// Starts the stand-in game server: dotnet run --project stubs/GameServer -- <port>
using System;
using System.Threading;

namespace StandInServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port)) {
                Console.Error.WriteLine("usage: dotnet run --project stubs/GameServer -- <port>");
                return 1;
            }

            using (GameServer server = new GameServer()) {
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
