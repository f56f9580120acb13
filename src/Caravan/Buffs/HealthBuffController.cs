/*
 * Heals or damages on a game-time interval while the buff runs. Start and resume schedule the
 * first tick one interval ahead. Each UpdateInternal that finds the time reached applies
 * AmountPerInterval, optionally multiplied by the number of hero plus auxiliaries in the
 * sub-caravan, to the targets selected by the range flags, then schedules the next tick. A
 * positive amount heals and a negative one deals damage.
 */
using System;
using Caravan.Agent;
using elbeRo.Serialization;
using Caravan.GameTime;

namespace Caravan.Buffs
{
    public class HealthBuffController : AbstractBuffComponentController<AgentRecord, AgentRecord>
    {
        // Target agent
        private AgentRecord targetAgent;

        // Settings
        private HealthBuffComponent healSettings;

        // Next heal time
        private CaravanTime nextHealTime;

        public HealthBuffController(BuffRecord buffRecord, HealthBuffComponent settings, BuffComponentRecord componentRecord) : base(buffRecord, settings, componentRecord)
        {
            healSettings = settings;
        }

        // Initialize this buff component
        protected override void InitializeInternal(AgentRecord agent)
        {
            // A target stored on the component record takes precedence over the agent passed in.
            targetAgent = componentRecord.TargetAgent ?? agent;
        }

        // Start this buff component
        protected override void StartInternal(AgentRecord agent)
        {
            InitializeInternal(agent);
            // Resuming goes through this as well, so the timer restarts and a resumed buff waits a
            // full interval before its next tick.
            nextHealTime = GameTimeManager.Instance.Time + healSettings.Interval;
        }

        // Stop this buff component
        protected override void StopInternal(AgentRecord agent)
        {
        }

        // Resume a buff with a target agent
        protected override void ResumeInternal(AgentRecord agent)
        {
            StartInternal(agent);
        }

        // Update this buff component
        protected override void UpdateInternal(AgentRecord agent)
        {
            // The target is cleared when it is removed from the buff; after that, updates do
            // nothing.
            if (!targetAgent)
            {
                return;
            }
            // All work below is done on the stored target, whatever agent was passed in.
            agent = targetAgent;
            CaravanTime time = GameTimeManager.Instance.Time;
            // The next tick is scheduled from the current time, not from nextHealTime, so if
            // several intervals pass between updates, only one amount is applied.
            if (time >= nextHealTime)
            {
                int amount = healSettings.AmountPerInterval;
                SubCaravanRecord subCaravan = agent.GetSubCaravan();

                // Multiply with number of auxiliaries if intended
                if (healSettings.MultiplyByAuxiliaries)
                {
                    // Example: AmountPerInterval 5 and a count of 3 gives 15; with -5 it gives -15
                    // damage.
                    amount *= subCaravan.GetNumberOfAgents(AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary);
                }

                // Heal all heroes
                if ((healSettings.Range & BuffRange.Caravan) == BuffRange.Caravan)
                {
                    if (agent.CaravanRecord)
                    {
                        // With the caravan flag set, every sub-caravan of the caravan receives the
                        // amount through the sub-caravan overload.
                        agent.CaravanRecord.ForEachSubCaravan((s) => {
                            AddRemoveHealth(s, amount);
                        });
                    }
                    else
                    {
                        // Without a caravan, the caravan range falls back to the target alone.
                        AddRemoveHealth(agent, amount);
                    }
                }
                // Heal only self parent (hero)
                else if ((healSettings.Range & BuffRange.Hero) == BuffRange.Hero || (healSettings.Range & BuffRange.SubCaravan) == BuffRange.SubCaravan)
                {
                    // The hero and sub-caravan flags both lead to the agent overload on the target
                    // alone.
                    AddRemoveHealth(agent, amount);
                }

                // Heal opponent
                if ((healSettings.Range & BuffRange.Opponent) == BuffRange.Opponent && agent.CurrentDuel != null && agent.CurrentDuel.OpponentHeroRecord)
                {
                    // The opponent receives the same signed amount as the target, so a healing
                    // buff with the opponent flag also heals the opponent.
                    AddRemoveHealth((AgentRecord)agent.CurrentDuel.OpponentHeroRecord, amount);
                }

                // Schedule next healing time
                nextHealTime = time + healSettings.Interval;
            }
        }

        // Helper function for adding or removing health
        private void AddRemoveHealth(SubCaravanRecord subCaravan, int amount)
        {
            if (subCaravan)
            {
                // An amount of zero changes nothing.
                if (amount > 0)
                {
                    subCaravan.AddHealthpoints(amount, true);
                }
                else if (amount < 0)
                {
                    // Damage is passed as a positive value, and the hero, auxiliary and animal
                    // types are given as the ones it can reach.
                    subCaravan.RemoveHealth(-amount, true, true, AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary | AgentBehaviourType.Animal, CauseOfDeath.Unknown);
                }
            }
        }

        // Helper function for adding or removing health
        private void AddRemoveHealth(AgentRecord agent, int amount)
        {
            if (agent)
            {
                // As with the sub-caravan overload, zero is ignored and the sign picks healing or
                // damage.
                if (amount > 0)
                {
                    agent.AddHealthPoints(amount, false);
                }
                else if (amount < 0)
                {
                    agent.RemoveHealthPoints(-amount, true, false, CauseOfDeath.Unknown, false);
                }
            }
        }

        // Returns whether or not this buff affects an agent
        protected override bool DoesAffectInternal(AgentRecord agent)
        {
            return targetAgent == agent;
        }

        // This buff is removed from an agent which is still available
        protected override void RemoveAffectedTargetInternal(AgentRecord agent)
        {
            if (agent == targetAgent)
            {
                // Clearing stops all further ticks, because the update returns early without a
                // target.
                targetAgent = null;
            }
        }
    }
}
