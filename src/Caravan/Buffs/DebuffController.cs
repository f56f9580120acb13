using System;
using System.Collections.Generic;
using Caravan.Agent;
using elbeRo.Serialization;

namespace Caravan.Buffs
{
    /// <summary>
    /// Removes buffs whose effect type is covered by TargetType from agents chosen by Range. It
    /// acts at start only and never counts as affecting anyone.
    /// </summary>
    public class DebuffController : AbstractBuffComponentController<AgentRecord, AgentRecord>
    {
        // Settings
        private DebuffComponent debuffSettings;

        public DebuffController(BuffRecord buffRecord, DebuffComponent settings, BuffComponentRecord componentRecord) : base(buffRecord, settings, componentRecord)
        {
            debuffSettings = settings;
        }

        // Initialize this buff component
        protected override void InitializeInternal(AgentRecord agent)
        {
        }

        // Start this buff component
        protected override void StartInternal(AgentRecord agent)
        {
            agent = componentRecord.TargetAgent ?? agent;

            // Debuff all heroes
            if ((debuffSettings.Range & BuffRange.Caravan) == BuffRange.Caravan)
            {
                if (agent.CaravanRecord)
                {
                    List<AgentRecord> agents = new List<AgentRecord>();
                    // All hero agents of the caravan are collected. An agent with no caravan is
                    // debuffed alone.
                    agent.CaravanRecord.GetAgents(ref agents, AgentBehaviourType.Hero, true, true);

                    // Debuff these agents
                    for (int i = agents.Count, a = 0; a < i; ++a)
                    {
                        Debuff(agents[a]);
                    }
                }
                else
                {
                    Debuff(agent);
                }
            }
            // Debuff only self parent (hero)
            else if ((debuffSettings.Range & BuffRange.Hero) == BuffRange.Hero || (debuffSettings.Range & BuffRange.SubCaravan) == BuffRange.SubCaravan)
            {
                Debuff(agent);
            }

            // Debuff opponent
            if ((debuffSettings.Range & BuffRange.Opponent) == BuffRange.Opponent && agent.CurrentDuel != null)
            {
                Debuff(agent.CurrentDuel.OpponentHeroRecord);
            }
        }

        // Stop this buff component
        protected override void StopInternal(AgentRecord agent)
        {
        }

        // Resume a buff with a target agent
        protected override void ResumeInternal(AgentRecord agent)
        {
            // Resume reruns start, so matching buffs acquired in the meantime are removed too.
            StartInternal(agent);
        }

        // Remove matching buffs from an agent
        private void Debuff(AgentRecord agent)
        {
            if (agent)
            {
                List<BuffRecord> affectingBuffs = agent.GetAffectingBuffs();
                int numBuffs = affectingBuffs.Count;

                // Walking from the end keeps the remaining indices valid if RemoveBuff shrinks the
                // returned list.
                while (--numBuffs >= 0)
                {
                    BuffRecord buff = affectingBuffs[numBuffs];

                    // A buff matches only if every flag of its EffectType is contained in
                    // TargetType.
                    if ((debuffSettings.TargetType & buff.Settings.EffectType) == buff.Settings.EffectType)
                    {
                        agent.RemoveBuff(buff);
                    }
                }
            }
        }

        // Update this buff component
        protected override void UpdateInternal(AgentRecord agent)
        {
        }

        // Returns whether or not this buff affects an agent
        protected override bool DoesAffectInternal(AgentRecord agent)
        {
            return false;
        }

        // This buff is removed from an agent which is still available
        protected override void RemoveAffectedTargetInternal(AgentRecord agent)
        {
        }
    }
}
