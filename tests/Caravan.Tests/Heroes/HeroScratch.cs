using System;
using System.IO;
using Xunit;
using Xunit.Abstractions;

namespace Caravan.Tests.Heroes
{
    public class HeroScratch : EngineTest
    {
        private readonly ITestOutputHelper output;
        public HeroScratch(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void Scratch()
        {
            StringWriter writer = new StringWriter();
            Caravan.Host.Host.Output = writer;
            AppDomain.CurrentDomain.FirstChanceException += (s, e) => { if (e.Exception is NullReferenceException) writer.WriteLine("FIRST CHANCE: " + Environment.StackTrace); };
            Caravan.Host.Host.Boot("/work/main/src/Resources", dataPath);
            foreach (string line in File.ReadAllLines("/tmp/heroes-script.txt"))
            {
                writer.WriteLine("> " + line); if (line.StartsWith("#seed")) { UnityEngine.Random.InitState(int.Parse(line.Substring(6))); continue; }
                Caravan.Host.Host.Execute(line); UnityEngine.Engine.Step(1f/60f);
            }
            output.WriteLine(writer.ToString());
        }
    }
}
