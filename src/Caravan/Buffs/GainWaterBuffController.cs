/*
 * Adds a fixed amount of water to a caravan at most once for each component record. The caravan is
 * taken from the agent when the buff starts or resumes. The first UpdateInternal makes a chance
 * roll, scaled by the number of hero plus auxiliaries if configured, and adds the water if it
 * passes. It then sets Applied, so later updates skip the grant whether or not it paid out.
 */
using System;
using UnityEngine;
using Caravan.Agent;
using elbeRo.Serialization;

namespace Caravan.Buffs
{
    public class GainWaterBuffController : AbstractBuffComponentController<AgentRecord, CaravanRecord>
    {
        private AgentRecord targetHero;

        // Settings
        private GainWaterBuffComponent waterSettings;

        /// <summary>
        /// Fixed when the buff starts or resumes; a later change of the hero's caravan does not
        /// move the effect.
        /// </summary>
        private CaravanRecord affectedCaravan;

        public GainWaterBuffController(BuffRecord buffRecord, GainWaterBuffComponent settings, BuffComponentRecord componentRecord) : base(buffRecord, settings, componentRecord)
        {
            waterSettings = settings;
        }

        // Initialize this buff component
        protected override void InitializeInternal(AgentRecord agent)
        {
            agent = componentRecord.TargetAgent ?? agent;
            // May be unset if the agent has no caravan, in which case the update adds nothing.
            affectedCaravan = agent.CaravanRecord;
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
                if (affectedCaravan)
                {
                    // This check uses the agent passed to the update; if it is not a hero, no
                    // water is added, but Applied is still set.
                    var hero = agent as HeroRecord;
                    if (hero)
                    {
                        int numAuxiliaries = hero.GetNumberOfAgents(AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary);
                        // Unlike the credits and reputation rolls, this uses <=, so a roll equal
                        // to the chance still passes. Example: Propability 0.25 with a count of 2
                        // gives 0.5.
                        if (UnityEngine.Random.value <= waterSettings.Propability * (waterSettings.MultiplyByAuxiliaries ? numAuxiliaries : 1.0f))
                        {
                            // The count scales only the chance; the water amount stays as
                            // configured.
                            affectedCaravan.AddWater(waterSettings.Amount);
                        }
                    }
                }

                // Set whether or not the roll passed.
                componentRecord.Applied = true;
            }
        }

        // Returns whether or not this buff affects an entity
        protected override bool DoesAffectInternal(CaravanRecord caravan)
        {
            return caravan == affectedCaravan;
        }

        // This buff is removed from an agent which is still available
        protected override void RemoveAffectedTargetInternal(CaravanRecord caravan)
        {
            if (affectedCaravan == caravan)
            {
                // After clearing, updates add nothing and DoesAffectInternal stops matching.
                affectedCaravan = null;
            }
        }
    }
}
