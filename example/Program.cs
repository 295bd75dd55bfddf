// Starts the game against a game server: dotnet run --project example -- http://127.0.0.1:<port>/
using System;
using System.Threading;
using UnityEngine;

namespace Example
{
    static class Program
    {
        static int Main(string[] args)
        {
            // Exactly one argument, the server's base URL, is required; otherwise the usage line
            // goes to stderr and the exit code is 1.
            if (args.Length != 1) {
                Console.Error.WriteLine("usage: dotnet run --project example -- http://127.0.0.1:<port>/");
                return 1;
            }

            bool stop = false;
            // Ctrl+C sets stop instead of ending the process, so the loop finishes its current
            // frame and Main returns 0.
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop = true; };
            Messenger.AddListener("MANAGERS_BECAME_READY", () => Debug.Log("MANAGERS_BECAME_READY"));
            GameStart.Start(args[0]);
            // Remembered so that the loop logs each change of loaded level once.
            string level = Application.loadedLevelName;
            // About 30 frames a second, as the frame loop's DeltaTime.
            while (!stop && !EngineLoop.QuitRequested) {
                EngineLoop.Step();
                if (Application.loadedLevelName != level) {
                    level = Application.loadedLevelName;
                    Debug.Log("level loaded: " + level);
                }
                // The sleep follows DeltaTime, so a DeltaTime of 0.0333 sleeps 33 ms; the time
                // spent in Step is not subtracted.
                Thread.Sleep((int)(EngineLoop.DeltaTime * 1000));
            }
            return 0;
        }
    }
}
