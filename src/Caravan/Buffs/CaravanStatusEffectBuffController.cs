/*
 * Changes stats of a hero's caravan while the buff runs, by adding one affector per configured
 * stat to that caravan's attributes and taking them off again later. StartInternal resolves the
 * hero and calls UpdateStatusEffects, which removes every affector recorded so far, drops its
 * event subscriptions, then subscribes to the current caravan's sub-caravan events and the hero's
 * caravan-changed event and reapplies the settings. Those handlers just rerun the same rebuild, so
 * the affectors follow the hero to a new caravan and react to changes in its membership. The
 * affectors dictionary, keyed by caravan, is the record of what was added, and StopInternal
 * empties it after unsubscribing.
 */
using System;
using System.Collections.Generic;
using Caravan.Agent;
using elbeRo.Serialization;
using Caravan.UI.Dialogs.Duel;
using UnityEngine;

namespace Caravan.Buffs
{
    /// <summary>
    /// The buff is driven by an agent, and the targets it reports as affected are agents too; only
    /// the resolved hero qualifies.
    /// </summary>
    public class CaravanStatusEffectBuffController : AbstractBuffComponentController<AgentRecord, AgentRecord>
    {
        // Parent hero of caravan
        private HeroRecord targetHero;

        // Settings
        private CaravanStatusEffectBuffComponent statsBuffSettings;

        // Affectors of buff
        private Dictionary < CaravanRecord, List < SavedAffector > > affectors = new Dictionary < CaravanRecord, List < SavedAffector > >();

        public CaravanStatusEffectBuffController(BuffRecord buffRecord, CaravanStatusEffectBuffComponent settings, BuffComponentRecord componentRecord) : base(buffRecord, settings, componentRecord)
        {
            // Kept with its concrete type so AffectedStats, Function and MultiplyByAuxiliaries can
            // be read without casting the base settings.
            statsBuffSettings = settings;
        }

        // Initialize this buff component with a target agent
        protected override void InitializeInternal(AgentRecord agent)
        {
            // A target stored on the component record takes precedence over the agent passed in.
            // The direct cast throws InvalidCastException if the resolved agent is not a
            // HeroRecord, so this component must be attached to heroes.
            targetHero = (HeroRecord)(componentRecord.TargetAgent ?? agent);
        }

        // Start this buff component with a target agent
        protected override void StartInternal(AgentRecord agent)
        {
            InitializeInternal(agent);
            // The rebuild depends on targetHero, so InitializeInternal has to run first.
            UpdateStatusEffects();
        }

        // Update this buff component
        protected override void UpdateInternal(AgentRecord agent)
        {
        }

        // Resume a buff with a target agent
        protected override void ResumeInternal(AgentRecord agent)
        {
            // Resuming goes through the full start path, so the hero is resolved again and the
            // affectors are rebuilt from the settings.
            StartInternal(agent);
        }

        // Stop this buff component with a target agent
        protected override void StopInternal(AgentRecord agent)
        {
            // Handlers are removed before the affectors so that a caravan event raised afterwards
            // cannot call UpdateStatusEffects and put the effects back after the buff has stopped.
            UnregisterDuelHandlers();
            UnregisterCaravanHandlers();
            RemoveAllStatusEffects();
        }

        // Returns whether or not this buff affects an agent
        protected override bool DoesAffectInternal(AgentRecord agent)
        {
            // Other members of the caravan are not reported as affected, even though the caravan
            // stats they share are changed.
            return agent == targetHero;
        }

        // This buff is removed from an agent which is still available
        protected override void RemoveAffectedTargetInternal(AgentRecord agent)
        {
            // Undoes the affectors recorded under the agent's current caravan; if nothing is
            // recorded for that caravan, nothing happens.
            List<SavedAffector> savedAffectors;

            // Remove affectors of the agent's caravan
            if (affectors.TryGetValue(agent.CaravanRecord, out savedAffectors))
            {
                for (int i = 0; i < savedAffectors.Count; ++i)
                {
                    savedAffectors[i].stat.RemoveAffector(savedAffectors[i].affector);
                }
            }
        }

        /// <summary>
        /// A full rebuild that can be called any number of times: everything added earlier is
        /// removed before anything is added, so affectors never pile up on a stat across repeated
        /// calls.
        /// </summary>
        private void UpdateStatusEffects()
        {
            // Remove all status effects
            RemoveAllStatusEffects();

            // Remove handlers
            UnregisterDuelHandlers();
            // C# events accept the same handler more than once, so unsubscribing first keeps each
            // handler registered a single time after the subscriptions below.
            UnregisterCaravanHandlers();

            // Register new handlers for caravan status changes
            if (targetHero.CaravanRecord)
            {
                // Without a caravan, no sub-caravan events are hooked and no stats are changed;
                // only the caravan-changed hook below is set.
                targetHero.CaravanRecord.OnSubCaravanAdded += HandleSubCaravanAdded;
                targetHero.CaravanRecord.OnSubCaravanRemoved += HandleSubCaravanRemoved;

                ApplyStatusEffects(targetHero.CaravanRecord);
            }
            // Registered even when the hero has no caravan, so joining one later triggers a
            // rebuild that applies the effects.
            targetHero.OnCaravanChanged += HandleCaravanChanged;
        }

        /// <summary>
        /// Adds one affector per entry in AffectedStats, in list order; i holds the count and s the
        /// index.
        /// </summary>
        private void ApplyStatusEffects(CaravanRecord caravan)
        {
            // Apply status effects
            for (int i = statsBuffSettings.AffectedStats.Count, s = 0; s < i; ++s)
            {
                var affected = statsBuffSettings.AffectedStats[s];
                ApplyStatusEffect(caravan, affected);
            }
        }

        /// <summary>
        /// Maps the configured stat type to one attribute stat of the caravan. An unknown type only
        /// logs an error and leaves stat null, so nothing is added or recorded for that entry.
        /// </summary>
        private void ApplyStatusEffect(CaravanRecord caravan, CaravanStatusEffectBuffComponent.AffectedStat affected)
        {
            IStat stat = null;

            // Get affected stat
            switch (affected.statType)
            {
                case CaravanStatusEffectBuffComponent.AffectedStat.StatType.SightRadius:
                    stat = caravan.attributes.sightRadius;
                    break;
                case CaravanStatusEffectBuffComponent.AffectedStat.StatType.InventorySize:
                    stat = caravan.attributes.inventorySize;
                    break;
                case CaravanStatusEffectBuffComponent.AffectedStat.StatType.RandomEncounterInterval:
                    stat = caravan.attributes.randomIndicatorInterval;
                    break;
                case CaravanStatusEffectBuffComponent.AffectedStat.StatType.FightEncounterProbability:
                    stat = caravan.attributes.fightEncounterProbability;
                    break;
                case CaravanStatusEffectBuffComponent.AffectedStat.StatType.TreasureEncounterProbability:
                    stat = caravan.attributes.treasureEncounterProbability;
                    break;
                case CaravanStatusEffectBuffComponent.AffectedStat.StatType.AdditionalSpeed:
                    stat = caravan.attributes.additionalSpeed;
                    break;
                default:
                    Debug.LogError("Unknown stat type " + affected.statType.ToString());
                    break;
            }

            // Add new effect
            if (stat != null)
            {
                // The affector is created per caravan and per entry, so every added instance can
                // be taken off on its own later.
                var affector = CreateAffector(affected.value, caravan);
                stat.AddAffector(affector);
                // Save for reset
                SavedAffector saved = new SavedAffector()
                    {
                        stat = stat, affector = affector
                    };

                // The first affector for a caravan creates its list and later ones are appended;
                // with two configured stats, one caravan ends up with a two-entry list.
                if (!affectors.ContainsKey(caravan))
                {
                    affectors[caravan] = new List<SavedAffector>() { saved };
                }
                else
                {
                    affectors[caravan].Add(saved);
                }
            }
        }

        private void RemoveStatusEffects(CaravanRecord caravan)
        {
            // Remove old effect
            if (affectors.ContainsKey(caravan))
            {
                List<SavedAffector> savedAffectors = affectors[caravan];
                for (int i = 0; i < savedAffectors.Count; ++i)
                {
                    savedAffectors[i].stat.RemoveAffector(savedAffectors[i].affector);
                }

                affectors.Remove(caravan);
            }
        }

        /// <summary>
        /// Undoes the affectors of every recorded caravan, including one the hero has since left.
        /// </summary>
        private void RemoveAllStatusEffects()
        {
            foreach (var pair in affectors)
            {
                List<SavedAffector> savedAffectors = pair.Value;

                for (int i = 0; i < savedAffectors.Count; ++i)
                {
                    savedAffectors[i].stat.RemoveAffector(savedAffectors[i].affector);
                }
            }

            // Cleared after the loop, because changing a Dictionary during foreach throws
            // InvalidOperationException.
            affectors.Clear();
        }

        // Save record for reversing status effects
        private class SavedAffector
        {
            /// <summary>
            /// The stat the affector was added to; removal must go back to this same stat.
            /// </summary>
            public IStat stat;
            /// <summary>
            /// The exact instance that was added, kept so that the same object can be passed to
            /// RemoveAffector.
            /// </summary>
            public Affector affector;
        }

        /// <summary>
        /// Builds a function from the stat's current value to its modified value. The input is
        /// unboxed with (float), so the stat must hand over a boxed float. With
        /// MultiplyByAuxiliaries set, the count of hero plus auxiliaries is read from targetHero
        /// each time the affector runs, not when it is created. Examples for a base of 10 and a
        /// count of 3: additive with val 2 gives 10 + 2*3 = 16; cumulative with val 0.1 gives 10 +
        /// 10*0.1*3 = 13.
        /// </summary>
        private Affector CreateAffector(float val, CaravanRecord caravan)
        {
            // Create affector based on function type
            if (statsBuffSettings.Function == FunctionType.Additive)
            {
                if (statsBuffSettings.MultiplyByAuxiliaries)
                {
                    return new Affector((a) => ((float)a + val * targetHero.GetNumberOfAgents(AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary)));
                }
                else
                {
                    return new Affector(delegate(object a) {
                        return (float)a + val;
                    });
                }
            }
            else if (statsBuffSettings.Function == FunctionType.Multiplicative)
            {
                if (statsBuffSettings.MultiplyByAuxiliaries)
                {
                    // The factor is raised to the power of the count: val 1.1 with a count of 2
                    // turns 100 into 100 * 1.21 = 121; without the count it would be 110.
                    return new Affector((a) => ((float)a * Mathf.Pow(val, targetHero.GetNumberOfAgents(AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary))));
                }
                else
                {
                    return new Affector(delegate(object a) {
                        return (float)a * val;
                    });
                }
            }
            else if (statsBuffSettings.Function == FunctionType.Cumulative)
            {
                if (statsBuffSettings.MultiplyByAuxiliaries)
                {
                    return new Affector((a) => ((float)a + (float)a * val * targetHero.GetNumberOfAgents(AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary)));
                }
                else
                {
                    return new Affector(delegate(object a) {
                        return (float)a + (float)a * val;
                    });
                }
            }
            else
            {
                // Any other function type is only logged, and null is returned in place of an
                // affector.
                Debug.Log("Unsupported status effect buff function type " + statsBuffSettings.Function.ToString());
            }

            return null;
        }

        /// <summary>
        /// Every change in membership triggers a full rebuild, so a count-scaled effect is
        /// reapplied against the new composition.
        /// </summary>
        private void HandleSubCaravanAdded(CaravanRecord caravan, SubCaravanRecord subCaravan)
        {
            UpdateStatusEffects();
        }

        private void HandleSubCaravanRemoved(CaravanRecord caravan, SubCaravanRecord subCaravan, bool destroyEntity)
        {
            UpdateStatusEffects();
        }

        /// <summary>
        /// UnregisterCaravanHandlers only unhooks from the hero's current caravan, so the previous
        /// caravan handed to this handler is unhooked here. Its affectors are removed by the
        /// rebuild, which clears all recorded caravans.
        /// </summary>
        private void HandleCaravanChanged(AgentRecord agent, CaravanRecord oldCaravan, CaravanRecord newCaravan)
        {
            if (oldCaravan)
            {
                oldCaravan.OnSubCaravanAdded -= HandleSubCaravanAdded;
                oldCaravan.OnSubCaravanRemoved -= HandleSubCaravanRemoved;
            }

            UpdateStatusEffects();
        }

        /// <summary>
        /// Unhooks from whatever caravan the hero points to at the moment of the call, and always
        /// from the hero's own caravan-changed event.
        /// </summary>
        private void UnregisterCaravanHandlers()
        {
            if (targetHero.CaravanRecord)
            {
                targetHero.CaravanRecord.OnSubCaravanAdded -= HandleSubCaravanAdded;
                targetHero.CaravanRecord.OnSubCaravanRemoved -= HandleSubCaravanRemoved;
            }
            targetHero.OnCaravanChanged -= HandleCaravanChanged;
        }

        private void RegisterDuelHandlers()
        {
            UICombat.Instance.OnDuelStarted += HandleCombatStarted;
        }

        private void UnregisterDuelHandlers()
        {
            UICombat.Instance.OnDuelStarted -= HandleCombatStarted;
        }

        private void HandleCombatStarted(Caravan.Duel.AbstractDuel duel)
        {
            if (targetHero == duel.PlayerHeroRecord)
            {
                ApplyStatusEffects(duel.OpponentHeroRecord.CaravanRecord);
            }
        }
    }
}
