/*
 * Changes the reputation of a marker encounter at most once for each component record. The marker
 * is the encounter the agent was at when the buff started or resumed. The first UpdateInternal
 * makes a chance roll, scaled by the number of hero plus auxiliaries if configured, and passes the
 * configured amount to the marker if it passes. It then sets Applied, so later updates skip the
 * change whether or not it happened.
 */
using System;
using UnityEngine;
using Caravan.Agent;
using elbeRo.Serialization;
using Caravan.Encounter;

namespace Caravan.Buffs
{
    public class ReputationBuffController : AbstractBuffComponentController<AgentRecord, MarkerRecord>
    {
        // Settings
        private ReputationBuffComponent reputationSettings;

        // Affected marker
        private MarkerRecord affectedMarker;

        public ReputationBuffController(BuffRecord buffRecord, ReputationBuffComponent settings, BuffComponentRecord componentRecord) : base(buffRecord, settings, componentRecord)
        {
            reputationSettings = settings;
        }

        // Initialize this buff component
        protected override void InitializeInternal(AgentRecord agent)
        {
            agent = componentRecord.TargetAgent ?? agent;

            // If the agent is not at a marker, no marker is chosen and the update changes nothing.
            if (agent.CurrentEncounterRecord is MarkerRecord)
            {
                affectedMarker = agent.CurrentEncounterRecord as MarkerRecord;
            }
        }

        // Start this buff component
        protected override void StartInternal(AgentRecord agent)
        {
            InitializeInternal(agent);
        }

        // Resume a buff with a target agent
        protected override void ResumeInternal(AgentRecord agent)
        {
            StartInternal(agent);
        }

        // Stop this buff component
        protected override void StopInternal(AgentRecord agent)
        {
        }

        // Update this buff component
        protected override void UpdateInternal(AgentRecord agent)
        {
            if (!componentRecord.Applied)
            {
                if (affectedMarker)
                {
                    // This check uses the agent passed to the update; if it is not a hero, nothing
                    // happens, but Applied is still set.
                    var hero = agent as HeroRecord;
                    if (hero)
                    {
                        int numAuxiliaries = hero.GetNumberOfAgents(AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary);
                        // The strict < means a chance of 0 never passes. Example: Propability 0.3
                        // with MultiplyByAuxiliaries and a count of 2 gives 0.6.
                        if (UnityEngine.Random.value < reputationSettings.Propability * (reputationSettings.MultiplyByAuxiliaries ? numAuxiliaries : 1.0f))
                        {
                            // The count scales only the chance; Amount is passed as configured.
                            affectedMarker.AddOrRemoveReputation(reputationSettings.Amount);
                        }
                    }
                }

                // Set whether or not the roll passed, so there is a single attempt per component
                // record.
                componentRecord.Applied = true;
            }
        }

        // Returns whether or not this buff affects an entity
        protected override bool DoesAffectInternal(MarkerRecord marker)
        {
            return marker == affectedMarker;
        }

        // This buff is removed from an agent which is still available
        protected override void RemoveAffectedTargetInternal(MarkerRecord marker)
        {
            if (affectedMarker == marker)
            {
                // After clearing, updates change nothing and DoesAffectInternal stops matching.
                affectedMarker = null;
            }
        }
    }
}
