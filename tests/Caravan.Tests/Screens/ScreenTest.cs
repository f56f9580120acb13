using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using GameHost = Caravan.Host.Host;

namespace Caravan.Tests.Screens
{
    /// <summary>
    /// Base of the screen tests: the host booted with its scene (the UI root of Resources "Screens/UI" and the main
    /// camera), the output of its commands captured.
    /// </summary>
    public abstract class ScreenTest : EngineTest
    {
        private readonly StringWriter output = new StringWriter();

        protected ScreenTest()
        {
            GameHost.Output = output;
            GameHost.Boot(ResourcesPath(), dataPath);
        }

        public override void Dispose()
        {
            GameHost.Output = Console.Out;
            base.Dispose();
        }

        private static string ResourcesPath([CallerFilePath] string file = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "..", "..", "src", "Resources"));
        }

        /// <summary>Runs a command of the host and steps a frame; returns what it printed.</summary>
        protected string Run(string line)
        {
            output.GetStringBuilder().Clear();
            GameHost.Execute(line);
            Frames(1);
            return output.ToString();
        }

        /// <summary>Clicks a widget as NGUI does (the OnClick message), then steps a frame.</summary>
        protected static void Click(GameObject widget)
        {
            UICamera.Notify(widget, "OnClick", null);
            Frames(1);
        }

        /// <summary>The GameObject at the path below the UI root.</summary>
        protected static GameObject Find(string path)
        {
            return MonoBehaviourSingleton<elbeRo.UI.Menu.MenuManager>.Instance.transform.parent.Find(path).gameObject;
        }

        /// <summary>Steps frames of 0.05 s until the condition holds; fails after the given seconds.</summary>
        protected static void RunUntil(Func<bool> condition, float seconds)
        {
            for (float t = 0f; !condition(); t += 0.05f)
            {
                Assert.True(t < seconds, "timed out");
                Frames(1, 0.05f);
            }
        }
    }
}
