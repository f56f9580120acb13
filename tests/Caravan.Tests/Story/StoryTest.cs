using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Caravan.QuestSystem;
using Caravan.UI.Dialogs;
using Xunit;
using GameHost = Caravan.Host.Host;

namespace Caravan.Tests.Story
{
    /// <summary>
    /// Base of the story tests: the host booted on src/Resources with a new game at Petra, where Zahir gives the
    /// quest "Letter" (deliver it to Bosra) through his dialog "Offer"; the output of the commands captured.
    /// </summary>
    public abstract class StoryTest : EngineTest
    {
        private readonly StringWriter output = new StringWriter();

        protected StoryTest()
        {
            GameHost.Output = output;
            GameHost.Boot(ResourcesPath(), dataPath);
            Run("new 0 Ali 0");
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

        protected static PlayerRecord Player
        {
            get { return LocalPlayer.Instance.Record; }
        }

        protected static UIDialogBox DialogBox
        {
            get { return MonoBehaviourSingleton<UIDialogBox>.Instance; }
        }

        /// <summary>The player's record of the letter quest, or null.</summary>
        protected static QuestRecord Letter
        {
            get { return Player.GetQuests((QuestStateType)~0).Find(q => q.GetQuest().Id == "quest-letter"); }
        }

        /// <summary>Runs a command (and a frame); returns what it printed.</summary>
        protected string Run(string line)
        {
            output.GetStringBuilder().Clear();
            GameHost.Execute(line);
            Frames(1);
            return output.ToString();
        }

        /// <summary>Travels to the marker (skipping to it) and steps frames until the caravan stands in it.</summary>
        protected void TravelTo(string marker)
        {
            Assert.Contains("Travel to " + marker + " started", Run("travel " + marker));
            Run("skip");
            CaravanRecord caravan = Player.CaravanRecord;
            for (float t = 0f; !(caravan.MovementState == CaravanMovementState.InEncounter && caravan.CurrentEncounterRecord
                && caravan.CurrentEncounterRecord.EncounterSettings.Id == "marker-" + marker.ToLowerInvariant()); t += 0.05f)
            {
                Assert.True(t < 60f, "timed out");
                Frames(1, 0.05f);
            }
            Frames(2);
        }

        protected static List<T> Listen<T>() where T : GameEvent
        {
            List<T> events = new List<T>();
            Singleton<EventSystem>.Instance.AddListener<T>(e => events.Add(e));
            return events;
        }
    }
}
