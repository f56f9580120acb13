using System;
using System.IO;
using System.Runtime.CompilerServices;
using Caravan.Encounter;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using GameHost = Caravan.Host.Host;

namespace Caravan.Tests.Economy
{
    public class EconomyScratch : EngineTest
    {
        private readonly ITestOutputHelper log;
        public EconomyScratch(ITestOutputHelper log) { this.log = log; }

        private static string ResourcesPath([CallerFilePath] string file = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "..", "..", "src", "Resources"));
        }

        [Fact]
        public void Scratch()
        {
            StringWriter output = new StringWriter();
            GameHost.Output = output;
            Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception || t == LogType.Error) output.WriteLine("LOG " + c + "\n" + st); };
            try {
            GameHost.Boot(ResourcesPath(), dataPath);
            foreach (string line in File.ReadAllLines("/tmp/econ-script.txt"))
            {
                output.WriteLine("> " + line);
                GameHost.Execute(line);
                Frames(2);
            }
            try {
                var tr = LocalPlayer.Instance.CaravanController.CurrentEncounter.InteractablePoints[3].AgentRecords[0];
                
                var item = tr.Inventory.Items[0];
                var ag = item.GetExtensionRecord<Caravan.ItemSystem.AgentExtensionRecord>().AgentRecord;
                var sc = LocalPlayer.Instance.Record.CaravanRecord.FindFirstSubCaravanWithFreeSlots();
                tr.Inventory.RemoveItem(item);
                LocalPlayer.Instance.Record.AddAgent(ag);
                output.WriteLine("addagent " + sc.AddAgent(ag));
            } catch (Exception e) { output.WriteLine(e.ToString()); }
            output.WriteLine("aux slots r1 " + GameSettings.GetUnlockedAuxSlotCount(1) + " needxp " + GameSettings.GetNeededXP(1));
            var enc = LocalPlayer.Instance.CaravanController.CurrentEncounter;
            output.WriteLine("enc " + (enc ? enc.name : "null") + " active " + (enc ? enc.IsActive : false) + " points " + (enc ? enc.InteractablePoints.Length : -1));
            if (enc) foreach (var p in enc.InteractablePoints) output.WriteLine(" p " + p.name + " settings " + (p.InteractablePointSettings ? p.InteractablePointSettings.Guid : "null") + " agents " + p.AgentRecords.Count);
            foreach (var a in LocalPlayer.Instance.Record.WorldRecord.Agents) output.WriteLine(" agent " + a.AgentName + " enc " + a.CurrentEncounterRecord + " ipoi " + (a.CurrentIpoiRecord ? a.CurrentIpoiRecord.InteractablePointGuid : "null"));
            } finally {
            GameHost.Output = Console.Out;
            log.WriteLine(output.ToString()); }
        }
    }
}
