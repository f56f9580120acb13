using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using GameHost = Caravan.Host.Host;

namespace Caravan.Tests.Screens
{
    public class ScratchScreens : EngineTest
    {
        [Fact]
        public void Scratch()
        {
            var log = new System.Text.StringBuilder();
            var seen = new System.Collections.Generic.HashSet<string>();
            Application.LogCallback cb = (c, s, t) => { if (t == LogType.Exception || t == LogType.Error) { if (seen.Add(c + s)) log.AppendLine(c + "\n" + s); } };
            Application.logMessageReceived += cb;
            var output = new StringWriter();
            GameHost.Output = output;
            try
            {
                GameHost.Boot(Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Here()), "..", "..", "..", "src", "Resources")), dataPath);
                foreach (string line in File.ReadAllLines("/tmp/screens-cmds.txt"))
                {
                    output.WriteLine("> " + line);
                    if (line.StartsWith("frames ")) Frames(int.Parse(line.Substring(7)), 0.05f); else GameHost.Execute(line);
                    Frames(1);
                }
            }
            finally
            {
                Application.logMessageReceived -= cb;
                GameHost.Output = Console.Out;
                File.WriteAllText("/tmp/screens-out.txt", output + "\n----\n" + log);
            }
        }

        private static string Here([CallerFilePath] string file = "") { return file; }
    }
}
