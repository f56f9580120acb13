/*
 * Changes water consumption by adding one affector to each affected sub caravan's
 * WaterConsumptionStat. With WholeCaravan set, every sub caravan of the target hero's caravan is
 * affected; otherwise only the hero's own sub caravan. The Amount is either added or applied as a
 * fraction of the value. It can be scaled by the count of heroes and auxiliaries, read from the
 * target hero whenever the stat is evaluated. Affectors are kept per sub caravan so Stop and
 * target removal can take them off.
 */
using System.Collections.Generic;
using Caravan.Agent;

namespace Caravan.Buffs
{
    public class WaterConsumptionBuffController : AbstractBuffComponentController<AgentRecord, AgentRecord>
    {
        private WaterConsumptionBuffComponent component;
        private HeroRecord targetHero;
        /// <summary>
        /// Dictionary.Add throws on a repeated key, so Start and Resume expect this map not to hold
        /// the sub caravans they apply to.
        /// </summary>
        private Dictionary<SubCaravanRecord, SavedAffector> affectors = new Dictionary<SubCaravanRecord, SavedAffector>(); 

        public WaterConsumptionBuffController(BuffRecord buffRecord, WaterConsumptionBuffComponent settings, BuffComponentRecord componentRecord) 
            : base(buffRecord, settings, componentRecord)
        {
            component = settings;
        }

        protected override void InitializeInternal(AgentRecord agent)
        {
            // The saved target takes precedence over the agent passed in; the target must be a
            // HeroRecord or null for this cast.
            targetHero = (HeroRecord)(componentRecord.TargetAgent ?? agent);
        }

        protected override void StartInternal(AgentRecord agent)
        {
            InitializeInternal(agent);

            if (component.WholeCaravan)
            {
                var caravan = targetHero.CaravanRecord;
                // A hero without a caravan gets nothing in whole-caravan mode; there is no
                // fallback to the hero's own sub caravan.
                if (caravan == null)
                {
                    return;
                }

                // The sub caravans are walked as an enumerator, one MoveNext per sub caravan.
                var subCaravans = caravan.SubCaravans;
                while (subCaravans.MoveNext())
                {
                    ApplyAffectorToSubCaravan(subCaravans.Current);
                }
                
            }
            else
            {
                ApplyAffectorToSubCaravan(targetHero.GetSubCaravan());
            }
        }

        protected override void ResumeInternal(AgentRecord agent)
        {
            // Affectors are not saved with the stat, so resuming applies them again exactly as
            // Start does.
            StartInternal(agent);
        }

        protected override void UpdateInternal(AgentRecord agent)
        {
        }

        protected override void StopInternal(AgentRecord agent)
        {
            foreach (var pair in affectors)
            {
                pair.Value.stat.RemoveAffector(pair.Value.affector);
            }

            affectors.Clear();
        }

        /// <summary>
        /// The check mirrors the WholeCaravan choice made when applying: whole caravan versus the
        /// target's sub caravan.
        /// </summary>
        protected override bool DoesAffectInternal(AgentRecord agent)
        {
            if (component.WholeCaravan)
            {
                return agent.CaravanRecord == targetHero.CaravanRecord;
            }

            return agent.GetSubCaravan() == targetHero.GetSubCaravan();
        }

        protected override void RemoveAffectedTargetInternal(AgentRecord agent)
        {
            var subCaravan = agent.GetSubCaravan();
            if (affectors.ContainsKey(subCaravan))
            {
                // Takes the affector off the stat and drops the entry, so Stop does not remove it
                // a second time.
                affectors[subCaravan].stat.RemoveAffector(affectors[subCaravan].affector);
                affectors.Remove(subCaravan);
            }
        }

        /// <summary>
        /// Worked values with Amount 0.2 on a consumption of 10: the multiplicative form gives 12,
        /// or 10*(1+0.2*3) = 16 with 3 counted agents. Additive with Amount 2 gives 12, or 16 with
        /// 3 counted agents.
        /// </summary>
        private void ApplyAffectorToSubCaravan(SubCaravanRecord subCaravan)
        {
            // A missing sub caravan is skipped, so nothing is recorded for it.
            if (subCaravan == null)
            {
                return;
            }

            Affector affector = null;
            if (component.MultiplyByAuxiliaries)
            {
                if (component.Additive)
                {
                    affector = new Affector(
                        (v) =>
                        {
                            return (float) v +
                                   component.Amount * targetHero.GetNumberOfAgents(AgentBehaviourType.Hero | AgentBehaviourType.Auxiliary);
                        });
                }
                else
                {
                    affector = new Affector(
                        (v) =>
                        {
                            return (float) v*
                                   (1 +
                                    (component.Amount*
                                     targetHero.GetNumberOfAgents(AgentBehaviourType.Hero |
                                                                  AgentBehaviourType.Auxiliary)));
                        });
                }
            }
            else
            {
                if (component.Additive)
                {
                    affector = new Affector((v) => { return (float) v + component.Amount; });
                }
                else
                {
                    affector = new Affector((v) => { return (float) v*(1 + component.Amount); });
                }
            }

            subCaravan.WaterConsumptionStat.AddAffector(affector);
            affectors.Add(subCaravan, new SavedAffector
            {
                stat = subCaravan.WaterConsumptionStat,
                affector = affector
            });
        }

        private class SavedAffector
        {
            public IStat stat;
            public Affector affector;
        }
    }
}
