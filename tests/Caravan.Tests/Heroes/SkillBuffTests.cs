using System.Collections.Generic;
using Caravan.Agent;
using Caravan.Agent.Skills;
using Caravan.Encounter;
using Caravan.Events.Agent;
using Caravan.ItemSystem;
using UnityEngine;
using Xunit;

namespace Caravan.Tests.Heroes
{
    /// <summary>
    /// Jobs D3 (skills: activate, cooldown, their actions) and D4 (buffs: health over time, status effects, water
    /// consumption, removal of a buff type, one-shot effects, expiry, events).
    /// </summary>
    public class SkillBuffTests : HeroTest
    {
        [Fact]
        public void D3_ASkillBuffsTheHeroRunsOutAndTheSkillCoolsDown()
        {
            HeroRecord nadia = (HeroRecord)Join("Heroes/Agents/Nadia");
            int offense = nadia.Attributes.offense.EffectiveValue;

            Assert.Contains("Nadia uses Courage; ready again in 4h 00m.", Run("skill Nadia Courage"));
            Assert.Equal(2 * offense, nadia.Attributes.offense.EffectiveValue);
            Assert.Equal(2f, Caravan.attributes.additionalSpeed.EffectiveValue);
            Assert.Equal(2f, nadia.GetSubCaravan().WaterConsumptionStat.ApplyAffectors(3f));
            Assert.Contains("cannot be used: SkillActive", Run("skill Nadia Courage"));

            Pass(60);
            Assert.Contains("Nadia: buff Courage ends.", output.ToString());
            Assert.Equal(offense, nadia.Attributes.offense.EffectiveValue);
            Assert.Equal(0f, Caravan.attributes.additionalSpeed.EffectiveValue);
            Assert.Equal(3f, nadia.GetSubCaravan().WaterConsumptionStat.ApplyAffectors(3f));
            Assert.NotNull(nadia.ActiveSkill);

            Pass(181);
            Assert.Contains("Nadia: skill Courage is ready again.", output.ToString());
            Assert.Null(nadia.ActiveSkill);
        }

        [Fact]
        public void D3_TransmutationTurnsATradingGoodIntoWaterAndSkillsAreCheckedBeforeUse()
        {
            HeroRecord nadia = (HeroRecord)Join("Heroes/Agents/Nadia");
            HeroRecord yusuf = (HeroRecord)Join("Heroes/Agents/Yusuf");
            SkillSettings transmutation = Resources.Load<SkillSettings>("Heroes/Skills/Transmutation");
            SkillSettings investment = Resources.Load<SkillSettings>("Heroes/Skills/Investment");

            Assert.Equal(SkillError.SkillNotUsable, yusuf.CanExecuteSkill(transmutation));
            Assert.Equal(SkillError.SkillLocked | SkillError.SkillNotUsable, nadia.CanExecuteSkill(transmutation));
            Assert.Equal(SkillError.NotExecutableByHero, nadia.CanExecuteSkill(investment));

            Caravan.Inventory.AddItem(Resources.Load<Item>("Economy/Items/Dates").CreateItemRecord(), true);
            LocalPlayer.Instance.TryRemoveWater(8);
            Assert.Contains("Yusuf uses Transmutation", Run("skill Yusuf Transmutation"));
            Assert.Null(Item("Dates"));
            Assert.Equal(7, Caravan.GetWaterInWaterskins());

            // investment needs an encounter to invest in
            HeroRecord scout = (HeroRecord)Join("Heroes/Agents/Yusuf");
            Assert.Equal(SkillError.None, scout.ActivateSkill(investment));
            scout.CurrentEncounterRecord = null;
            Assert.Equal(SkillError.SkillActive | SkillError.SkillNotUsable, scout.CanExecuteSkill(investment));
        }

        [Fact]
        public void D4_HealthOverTimeADebuffRemovesNegativeBuffsAndBuffsExpireWithTheirEvents()
        {
            HeroRecord nadia = (HeroRecord)Join("Heroes/Agents/Nadia");
            List<string> events = new List<string>();
            EventSystem.Instance.AddListener<BuffAddedEvent>(e => events.Add("+" + e.Buff.Settings.Id));
            EventSystem.Instance.AddListener<BuffRemovedEvent>(e => events.Add("-" + e.Buff.Settings.Id));

            Run("consume Snakeroot Nadia");
            Pass(60);
            Assert.Equal(40, nadia.Health);

            Run("consume Potion Nadia");
            Assert.Equal(new[] { "+buff-poison", "+buff-healing", "-buff-poison", "+buff-cleanse" }, events);
            Pass(90);
            Assert.Equal(70, nadia.Health);
            Assert.Empty(nadia.GetActiveBuffs());
            Assert.Equal(new[] { "-buff-cleanse", "-buff-healing" }, events.GetRange(4, 2));
        }

        [Fact]
        public void D4_OneShotBuffsGiveCreditsWaterReputationAndXpOnceAlsoAfterALoad()
        {
            HeroRecord yusuf = (HeroRecord)Join("Heroes/Agents/Yusuf");
            MarkerRecord petra = (MarkerRecord)Caravan.CurrentEncounterRecord;
            LocalPlayer.Instance.TryRemoveWater(10);
            int credits = LocalPlayer.Instance.Record.Credits, reputation = petra.CollectedReputation;

            Run("consume Rose Yusuf");
            Frames(2);
            Assert.Equal(3600, yusuf.Experience);
            Assert.Equal(credits + 50, LocalPlayer.Instance.Record.Credits);
            Assert.Equal(10, Caravan.GetWaterInWaterskins());
            Assert.Equal(reputation + 5, petra.CollectedReputation);

            Run("save");
            Run("load 0");
            Frames(2);
            yusuf = LocalPlayer.Instance.Record.CaravanRecord.GetHeroes(HeroProfessionType.Scout)[0];
            Assert.Single(yusuf.GetActiveBuffs());
            Assert.Equal(3600, yusuf.Experience);
            Assert.Equal(credits + 50, LocalPlayer.Instance.Record.Credits);

            Pass(30);
            Assert.Empty(yusuf.GetActiveBuffs());
        }
    }
}
