using System;
using System.IO;
using System.Runtime.CompilerServices;
using Caravan.Agent;
using Caravan.GameTime;
using Caravan.ItemSystem;
using UnityEngine;
using GameHost = Caravan.Host.Host;

namespace Caravan.Tests.Heroes
{
    /// <summary>
    /// Base of the hero tests: the host booted on src/Resources, a new game at Petra (the avatar Sam), the host's output
    /// captured.
    /// </summary>
    public abstract class HeroTest : EngineTest
    {
        protected readonly StringWriter output = new StringWriter();

        protected HeroTest()
        {
            GameHost.Output = output;
            GameHost.Boot(ResourcesPath(), dataPath);
            Run("new 0 Sam Hakim");
            Frames(2);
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

        protected static CaravanRecord Caravan
        {
            get { return LocalPlayer.Instance.Record.CaravanRecord; }
        }

        protected static HeroRecord Avatar
        {
            get { return Caravan.GetAvatar(); }
        }

        /// <summary>Runs a typed command and returns what it printed.</summary>
        protected string Run(string line)
        {
            output.GetStringBuilder().Clear();
            GameHost.Execute(line);
            Frames(1);
            return output.ToString();
        }

        /// <summary>An agent joins the caravan as the AddAgentToCaravan action makes it: a hero with a group of his own,
        /// others into the hero's group (or the first group with a free slot).</summary>
        protected static AgentRecord Join(string settings, HeroRecord hero = null)
        {
            AgentRecord agent = AgentUtility.CreateOrLoadAgentRecord(Resources.Load<AgentSettings>(settings));
            SubCaravanRecord subCaravan;
            if (agent is HeroRecord)
            {
                Caravan.AddHero((HeroRecord)agent, out subCaravan);
            }
            else
            {
                (hero ? hero.GetSubCaravan() : Caravan.FindFirstSubCaravanWithFreeSlots(false)).AddAgent(agent, false);
            }
            return agent;
        }

        protected static ItemRecord Item(string name)
        {
            return Caravan.Inventory.Items.Find(item => Localizer.Get(item.Item.Name) == name);
        }

        /// <summary>Lets game time pass in steps of half an hour, a frame each.</summary>
        protected static void Pass(int minutes)
        {
            for (int passed = 0; passed < minutes; passed += 30)
            {
                GameTimeManager.Instance.SetGameTime(GameTimeManager.Instance.Time + (CaravanTime)Math.Min(30, minutes - passed));
                Frames(1);
            }
        }
    }
}
