using System;
using System.IO;
using System.Runtime.CompilerServices;
using Caravan.Agent;
using Caravan.Duel;
using Caravan.Host;
using UnityEngine;
using GameHost = Caravan.Host.Host;

namespace Caravan.Tests.Duels
{
    /// <summary>
    /// Base of the duel tests: the host booted on src/Resources with a new game (avatar Hakim), its output captured.
    /// </summary>
    public abstract class DuelTest : EngineTest
    {
        protected readonly StringWriter output = new StringWriter();

        protected DuelTest()
        {
            GameHost.Output = output;
            GameHost.Boot(ResourcesPath(), dataPath);
            Run("new 0 Ali Hakim");
            UnityEngine.Random.InitState(7);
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

        protected static HeroRecord Avatar
        {
            get { return Player.CaravanRecord.GetAvatar(); }
        }

        protected void Run(string line)
        {
            GameHost.Execute(line);
            Frames(1);
        }

        /// <summary>
        /// Places dice as a player clicking the first die would (a joker on offense) until the duel is over.
        /// </summary>
        protected void PlayOut()
        {
            for (int i = 0; i < 100 && DuelCommands.CurrentDuel != null && DuelCommands.Result == null; i++)
            {
                Run("place 1 1");
                Run("place 1 2");
                Run("place 1 3");
            }
        }

        /// <summary>
        /// Battle stats so high that every round goes to the hero.
        /// </summary>
        protected static void MakeStrong(HeroRecord hero)
        {
            hero.Attributes.offense.BaseValue = 50;
            hero.Attributes.defense.BaseValue = 50;
            hero.Attributes.guile.BaseValue = 50;
        }
    }
}
