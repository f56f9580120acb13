using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Caravan.Host
{
    /// <summary>
    /// The start: `dotnet run --project host [--resources DIR] [--data DIR]`. Boots the game, then steps the frame loop
    /// in real time and runs the commands typed on stdin between frames; EOF ends the program like `quit`.
    /// </summary>
    public static class Program
    {
        private const float FrameTime = 1f / 60f;

        public static int Main(string[] args)
        {
            string resourcesPath = null;
            string dataPath = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--resources" && i + 1 < args.Length)
                {
                    resourcesPath = args[++i];
                }
                else if (args[i] == "--data" && i + 1 < args.Length)
                {
                    dataPath = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("Usage: Caravan.Host [--resources DIR] [--data DIR]  (env: CARAVAN_RESOURCES, CARAVAN_DATA)");
                    return 2;
                }
            }

            Host.Boot(resourcesPath, dataPath);
            Host.Print("Caravan. Resources: " + Engine.ResourcesPath + ", data: " + Engine.DataPath + ". Type 'help' for the commands.");

            // stdin is read on a thread of its own; the commands run on the main thread between frames
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            Stopwatch clock = Stopwatch.StartNew();
            double next = 0;
            while (!Host.QuitRequested)
            {
                string line;
                while (!Host.QuitRequested && lines.TryTake(out line))
                {
                    Host.Execute(line);
                }
                if (lines.IsCompleted && !Host.QuitRequested)
                {
                    // EOF: the same as quit
                    Host.Execute("quit");
                    break;
                }

                Engine.Step(FrameTime);
                next += FrameTime;
                int wait = (int)((next - clock.Elapsed.TotalSeconds) * 1000);
                if (wait > 0)
                {
                    Thread.Sleep(wait);
                }
                else if (wait < -1000)
                {
                    next = clock.Elapsed.TotalSeconds;
                }
            }
            return 0;
        }
    }
}
