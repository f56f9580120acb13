using System.Collections.Generic;
using Caravan.Agent;
using Caravan.Events.Agent;
using Xunit;

namespace Caravan.Tests.Heroes
{
    /// <summary>
    /// Job D5: the groups (sub caravans) of the heroes: auxiliaries and animals join, move and leave, heroes are dismissed,
    /// damage goes to the weakest first, healing to the strongest wounded, death has its cause and event.
    /// </summary>
    public class SubCaravanTests : HeroTest
    {
        [Fact]
        public void D5_AnAuxiliaryMovesToAnotherHero()
        {
            HeroRecord nadia = (HeroRecord)Join("Heroes/Agents/Nadia");
            AgentRecord porter = Join("Economy/Agents/Porter", Avatar);

            Assert.Contains("Porter joins Nadia's group.", Run("assign Porter Nadia"));
            Assert.Same(nadia.GetSubCaravan(), porter.GetSubCaravan());
            Assert.Equal(0, Avatar.GetSubCaravan().NumberOfAgents);
            Assert.Equal(140, nadia.GetSubCaravan().GetMaxHealth());
        }

        [Fact]
        public void D5_FreeSlotsQuestMembersAndWhoCanBeDismissed()
        {
            HeroRecord nadia = (HeroRecord)Join("Heroes/Agents/Nadia");
            HeroRecord yusuf = (HeroRecord)Join("Heroes/Agents/Yusuf");
            AgentRecord porter = Join("Economy/Agents/Porter", Avatar);
            AgentRecord camel = Join("Economy/Agents/Camel", nadia);

            Assert.Contains("No hero has a free slot for a helper.", Run("assign Camel Sam"));
            Assert.Same(nadia.GetSubCaravan(), camel.GetSubCaravan());

            nadia.QuestId = "quest";
            Assert.Contains("GameMessage.Text.CantAddAgentToQuestHero", Run("assign Porter Nadia"));
            Assert.Contains("GameMessage.Text.HeroCantBeDismissedFinishQuest", Run("dismiss Nadia"));
            Assert.Contains("Sam cannot be dismissed.", Run("dismiss Sam"));
            Assert.True(nadia.IsInCaravan);

            // a hero leaves with his group; a member of a group alone
            Run("assign Camel Yusuf");
            Assert.Same(nadia.GetSubCaravan(), camel.GetSubCaravan());
            nadia.QuestId = null;
            Run("assign Camel Yusuf");
            Run("dismiss Yusuf");
            Assert.False(yusuf.IsInCaravan);
            Assert.False(camel.IsInCaravan);
            Assert.Null(LocalPlayer.Instance.Record.WorldRecord.Agents.GetByGUID(yusuf.Guid));
            Run("dismiss Porter");
            Assert.False(porter.IsInCaravan);
            Assert.Equal(2, Caravan.NumSubCaravans);
        }

        [Fact]
        public void D5_DamageHitsTheWeakestFirstHealingTheStrongestWoundedAndDeathHasItsCause()
        {
            HeroRecord nadia = (HeroRecord)Join("Heroes/Agents/Nadia");
            AgentRecord porter = Join("Economy/Agents/Porter", nadia);
            AgentRecord camel = Join("Economy/Agents/Camel", nadia);
            SubCaravanRecord group = nadia.GetSubCaravan();
            List<AgentDiedEvent> deaths = new List<AgentDiedEvent>();
            EventSystem.Instance.AddListener<AgentDiedEvent>(e => deaths.Add(new AgentDiedEvent { AgentRecord = e.AgentRecord, Cause = e.Cause }));
            porter.RemoveHealthPoints(10);

            // as the thirst drain does
            group.RemoveHealth(50, true, true, AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary | AgentBehaviourType.Animal, CauseOfDeath.Dehydrated);
            Assert.True(porter.IsDead);
            Assert.False(porter.IsInCaravan);
            Assert.Equal(40, camel.Health);
            Assert.Equal(60, nadia.Health);
            Assert.Single(deaths);
            Assert.Same(porter, deaths[0].AgentRecord);
            Assert.Equal(CauseOfDeath.Dehydrated, deaths[0].Cause);

            // the hero is hit when nobody else is left
            group.RemoveHealth(70);
            Assert.True(camel.IsDead);
            Assert.Equal(30, nadia.Health);

            group.AddHealthpoints(20);
            Assert.Equal(50, nadia.Health);
            Assert.Contains("Porter died (Dehydrated).", output.ToString());
        }
    }
}
