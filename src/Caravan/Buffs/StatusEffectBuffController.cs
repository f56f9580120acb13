/*
 * Applies a status effect component's changes to heroes as affectors on their IntStats. The target
 * hero comes from the saved record or from the agent passed in. Start can pick a random stat index
 * and save it, and Resume reuses that saved pick. UpdateStatusEffects clears all current affectors
 * and handlers, gathers heroes by the component's range (whole caravan, the target alone, the
 * current duel opponent), applies the effects, and registers handlers that rerun it on caravan
 * changes or apply it when a later duel starts. Each added affector is stored per hero so it can
 * be removed later.
 */
using System.Collections.Generic;
using UnityEngine;
using elbeRo.Database;
using Caravan.Agent;
using Caravan.Duel;
using Caravan.UI.Dialogs.Duel;

namespace Caravan.Buffs
{    
    public class StatusEffectBuffController : AbstractBuffComponentController<AgentRecord, AgentRecord>
    {
        /// <summary>
        /// Pairs a stat with the exact affector instance added to it, so that same instance can be
        /// removed later.
        /// </summary>
        private class SavedAffector
        {
            public IStat stat;
            public Affector affector;
        }

        private StatusEffectBuffComponent statsBuffSettings;
        /// <summary>
        /// The target must be a HeroRecord or null, because InitializeInternal casts to HeroRecord
        /// and the cast throws for other agent types.
        /// </summary>
        private HeroRecord targetHero;
        /// <summary>
        /// Keys can include duel opponents as well as caravan heroes, each with the affectors
        /// applied to that hero.
        /// </summary>
        private Dictionary<HeroRecord, List<SavedAffector>> affectors = new Dictionary<HeroRecord, List<SavedAffector>>();
        private StatusEffectBuffComponentRecord statusRecord;

        public StatusEffectBuffController(BuffRecord buffRecord, StatusEffectBuffComponent settings, StatusEffectBuffComponentRecord componentRecord)
            : base(buffRecord, settings, componentRecord)
        {
            statsBuffSettings = settings;
            statusRecord = componentRecord;
        }

        protected override void InitializeInternal(AgentRecord agent)
        {
            // The saved target in the record takes precedence over the agent passed in.
            targetHero = (HeroRecord)(componentRecord.TargetAgent ?? agent);
        }

        protected override void StartInternal(AgentRecord agent)
        {
            // Sets targetHero first, because the rest of Start reads it.
            InitializeInternal(agent);

            // The pick is written to the saved record, so a loaded buff resumes with the same
            // stat. With 3 affected stats, Random.Range picks an index from 0 to 2, since its
            // upper bound is exclusive for ints.
            if (statsBuffSettings.PickRandomStat)
            {
                statusRecord.PickedStat =
                    Random.Range(0, statsBuffSettings.AffectedStats.Count);
            }

            UpdateStatusEffects();
        }

        /// <summary>
        /// Nothing happens per update; effects change only through the event handlers and rebuilds.
        /// </summary>
        protected override void UpdateInternal(AgentRecord agent)
        {
        }

        protected override void ResumeInternal(AgentRecord agent)
        {
            // Affectors on stats are not saved, so resuming rebuilds them from the saved pick.
            InitializeInternal(agent);
            UpdateStatusEffects();
        }

        protected override void StopInternal(AgentRecord agent)
        {
            // Handlers are removed first so that no event can trigger a rebuild while the
            // affectors are being taken off.
            UnregisterDuelHandlers();
            UnregisterCaravanHandlers();
            RemoveAllStatusEffects();
        }

        /// <summary>
        /// The Caravan range matches any agent in the target hero's caravan. The Hero or SubCaravan
        /// range matches any agent in the target's sub caravan. The Opponent range plays no part in
        /// this check.
        /// </summary>
        protected override bool DoesAffectInternal(AgentRecord agent)
        {
            bool affectsCaravan =
                ((statsBuffSettings.Range & BuffRange.Caravan) == BuffRange.Caravan) &&
                agent.CaravanRecord == targetHero.CaravanRecord;

            bool affectsHero =
                ((statsBuffSettings.Range & (BuffRange.Hero | BuffRange.SubCaravan)) != 0) &&
                agent.GetSubCaravan() == targetHero.GetSubCaravan();

            return affectsCaravan || affectsHero;
        }

        /// <summary>
        /// Unlike RemoveStatusEffects, this leaves the hero's entry in the map. A later
        /// RemoveAllStatusEffects therefore removes the same pairs again, which Stat.RemoveAffector
        /// treats as a no-op.
        /// </summary>
        protected override void RemoveAffectedTargetInternal(AgentRecord agent)
        {
            var hero = agent as HeroRecord;
            if (affectors.ContainsKey(hero))
            {
                var list = affectors[hero];
                for (int i = 0; i < list.Count; ++i)
                {
                    list[i].stat.RemoveAffector(list[i].affector);
                }
            }
        }

        /// <summary>
        /// Rebuilds from scratch. Clearing first keeps each hero at one affector per listed stat,
        /// and unregistering before registering keeps each handler subscribed at most once.
        /// </summary>
        private void UpdateStatusEffects()
        {
            RemoveAllStatusEffects();
            UnregisterDuelHandlers();
            UnregisterCaravanHandlers();

            var heroes = new List<HeroRecord>();

            if ((statsBuffSettings.Range & BuffRange.Caravan) == BuffRange.Caravan)
            {
                var agents = new List<AgentRecord>();
                // With a caravan, every hero in it gets the effect and sub caravan changes trigger
                // a rebuild; without one, only the target hero is affected.
                if (targetHero.CaravanRecord)
                {
                    targetHero.CaravanRecord.GetAgents(ref agents, AgentBehaviourType.Hero, true, true);
                    for (int i = 0, count = agents.Count; i < count; ++i)
                    {
                        heroes.Add(agents[i] as HeroRecord);
                    }

                    targetHero.CaravanRecord.OnSubCaravanAdded += HandleSubCaravanAdded;
                    targetHero.CaravanRecord.OnSubCaravanRemoved += HandleSubCaravanRemoved;
                }
                else
                {
                    heroes.Add(targetHero);
                }

                // Subscribed in both branches, so joining or leaving a caravan later triggers a
                // rebuild.
                targetHero.OnCaravanChanged += HandleCaravanChanged;
            } 
            else if ((statsBuffSettings.Range & BuffRange.Hero) == BuffRange.Hero ||
                (statsBuffSettings.Range & BuffRange.SubCaravan) == BuffRange.SubCaravan)
            {
                // The Hero and SubCaravan ranges apply only to the target hero here, even though
                // DoesAffectInternal matches the whole sub caravan for them.
                heroes.Add(targetHero);
            }

            // Checked separately from the ranges above, so a range combining Caravan and Opponent
            // affects both groups.
            if ((statsBuffSettings.Range & BuffRange.Opponent) == BuffRange.Opponent)
            {
                if (targetHero.CurrentDuel != null)
                {
                    heroes.Add(targetHero.CurrentDuel.OpponentHeroRecord);
                }
                else
                {
                    // With no duel in progress, the controller waits for the next duel started
                    // from either the combat or the barter screen.
                    RegisterDuelHandlers();
                }
            }

            ApplyStatusEffects(heroes);
        }

        private void ApplyStatusEffects(IList<HeroRecord> heroes)
        {
            for (int count = heroes.Count, i = 0; i < count; ++i)
            {
                ApplyStatusEffects(heroes[i]);
            }
        }

        /// <summary>
        /// A saved pick is clamped into range; for example, PickedStat 5 with 3 listed stats
        /// applies index 2. A pick of -1 applies every listed stat.
        /// </summary>
        private void ApplyStatusEffects(HeroRecord hero)
        {
            var statCount = statsBuffSettings.AffectedStats.Count;
            if (statusRecord.PickedStat != -1)
            {
                int index = Mathf.Clamp(statusRecord.PickedStat, 0, (statCount - 1));
                ApplyStatusEffect(hero, statsBuffSettings.AffectedStats[index]);
            }
            else
            {
                for (int i = 0; i < statCount; ++i)
                {
                    var affected = statsBuffSettings.AffectedStats[i];
                    ApplyStatusEffect(hero, affected);
                }
            }
        }

        /// <summary>
        /// Maps the stat type to the matching IntStat on the hero's attributes or agent attributes.
        /// An unknown type logs an error and adds nothing.
        /// </summary>
        private void ApplyStatusEffect(HeroRecord hero, StatusEffectBuffComponent.AffectedStat affected)
        {
            var heroAttr = hero.Attributes;
            IntStat stat = null;
            switch (affected.statType)
            {
                case StatusEffectBuffComponent.AffectedStat.StatType.Aggressive:
                    stat = heroAttr.aggressive;
                    break;
                case StatusEffectBuffComponent.AffectedStat.StatType.Defensive:
                    stat = heroAttr.defense;
                    break;
                case StatusEffectBuffComponent.AffectedStat.StatType.Guile:
                    stat = heroAttr.guile;
                    break;
                case StatusEffectBuffComponent.AffectedStat.StatType.MaxHealth:
                    stat = hero.AgentAttributes.maxHealth;
                    break;
                case StatusEffectBuffComponent.AffectedStat.StatType.Offensive:
                    stat = heroAttr.offense;
                    break;
                case StatusEffectBuffComponent.AffectedStat.StatType.Speed:
                    stat = hero.AgentAttributes.speed;
                    break;
                case StatusEffectBuffComponent.AffectedStat.StatType.Rational:
                    stat = heroAttr.rational;
                    break;
                case StatusEffectBuffComponent.AffectedStat.StatType.Emotional:
                    stat = heroAttr.emotional;
                    break;
                case StatusEffectBuffComponent.AffectedStat.StatType.InventorySize:
                    stat = hero.AgentAttributes.inventorySizeIncrease;
                    break;
                default:
                    Debug.LogError("Unknown stat type " + affected.statType);
                    break;
            }

            if (stat != null)
            {
                // Each hero and stat gets its own affector instance, so removing one leaves the
                // others in place.
                var affector = CreateAffector(affected.value, hero);
                stat.AddAffector(affector);

                var savedAffector = new SavedAffector
                {
                    stat = stat,
                    affector = affector
                };

                // The first affector for a hero creates that hero's list; later ones are appended.
                if (!affectors.ContainsKey(hero))
                {
                    affectors[hero] = new List<SavedAffector>(
                        new[] {savedAffector});
                }
                else
                {
                    affectors[hero].Add(savedAffector);
                }
            }
        }

        private void RemoveStatusEffects(HeroRecord hero)
        {
            if (affectors.ContainsKey(hero))
            {
                var list = affectors[hero];
                for (int i = 0; i < list.Count; ++i)
                {
                    list[i].stat.RemoveAffector(list[i].affector);
                }

                affectors.Remove(hero);
            }
        }

        /// <summary>
        /// Takes every saved affector off its stat and then empties the map.
        /// </summary>
        private void RemoveAllStatusEffects()
        {
            foreach (var pair in affectors)
            {
                for (int j = 0; j < pair.Value.Count; ++j)
                {
                    pair.Value[j].stat.RemoveAffector(pair.Value[j].affector);
                }
            }
            affectors.Clear();
        }

        /// <summary>
        /// Builds an integer affector. Additive with val 2 turns 10 into 12, or 16 when
        /// MultiplyByAuxiliaries counts 3 agents. Multiplicative with 1.5 gives 15, or
        /// (int)(10*1.5^3) = 33. Cumulative with 0.1 gives 11, or 13 with 3 agents. The agent count
        /// is read from targetHero each time the stat is evaluated, so it follows later changes in
        /// that count.
        /// </summary>
        private Affector CreateAffector(float val, HeroRecord hero)
        {
            if (statsBuffSettings.Function == FunctionType.Additive)
            {
                if (statsBuffSettings.MultiplyByAuxiliaries)
                {
                    return new Affector(original =>
                                        (int) ((int) original + val*targetHero
                                                 .GetNumberOfAgents(AgentBehaviourType.Hero |
                                                                    AgentBehaviourType.Auxiliary)));
                }

                return new Affector(original => (int) ((int) original + val));
            }

            if (statsBuffSettings.Function == FunctionType.Multiplicative)
            {
                if (statsBuffSettings.MultiplyByAuxiliaries)
                {
                    return new Affector(original => (int) ((int) original*
                                                           Mathf.Pow(val,
                                                                     targetHero
                                                                         .GetNumberOfAgents(AgentBehaviourType.Hero |
                                                                                            AgentBehaviourType.
                                                                                                Auxiliary))));
                }

                return new Affector(original => (int) ((int) original*val));
            }

            if (statsBuffSettings.Function == FunctionType.Cumulative)
            {
                if (statsBuffSettings.MultiplyByAuxiliaries)
                {
                    return new Affector(original => (int) ((int) original + ((int) original*val*
                                                                             targetHero
                                                                                 .GetNumberOfAgents(
                                                                                     AgentBehaviourType.Hero |
                                                                                     AgentBehaviourType.Auxiliary))));
                }

                return new Affector(original => (int) ((int) original + (int) original*val));
            }

            // Any other function type is logged and produces no affector.
            Debug.Log("Unsupported status effect buff function type " + statsBuffSettings.Function);
            return null;
        }

        private void HandleSubCaravanAdded(CaravanRecord caravan, SubCaravanRecord subCaravan)
        {
            UpdateStatusEffects();
        }

        private void HandleSubCaravanRemoved(CaravanRecord caravan, SubCaravanRecord subCaravan, bool destroyEntity)
        {
            UpdateStatusEffects();
        }

        /// <summary>
        /// The old caravan's handlers are removed here, because the rebuild's
        /// UnregisterCaravanHandlers only reaches the hero's current caravan.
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
            UICombat.Instance.OnDuelStarted += HandleDuelStarted;
            UIBarter.Instance.OnDuelStarted += HandleDuelStarted;
        }

        private void UnregisterDuelHandlers()
        {
            UICombat.Instance.OnDuelStarted -= HandleDuelStarted;
            UIBarter.Instance.OnDuelStarted -= HandleDuelStarted;
        }

        /// <summary>
        /// Applies only when the target hero is the player in the duel. The opponent's effects are
        /// added on top of the current ones, without a rebuild.
        /// </summary>
        private void HandleDuelStarted(AbstractDuel duel)
        {
            if (targetHero == duel.PlayerHeroRecord)
            {
                ApplyStatusEffects(duel.OpponentHeroRecord);
            }
        }
    }
}
