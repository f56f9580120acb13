/*
 * Describes world-map stat modifiers for heroes and caravans as a serialized asset. It holds a
 * list of AffectedStat entries and settings for how their values combine: additive, multiplicative
 * or cumulative. It also sets whether the values scale with the number of hero and auxiliary
 * agents. CreateController and CreateRecord hand the asset to the runtime side.
 * GetBuffValueDisplays turns each stat flagged for display into a coloured, localized row using
 * the shared GetValueString formatter and GetStatTypeLocaId.
 */
using System.Collections.Generic;
using Caravan.Agent;
using UnityEngine;

namespace Caravan.Buffs
{
    /// <summary>
    /// This buff subcomponent defines the effect on a agent (heroes and caravances).
    /// It is applied in the world – not in the encounters. For this use the <see cref="StatusEffectBuffComponent"/>.
    /// </summary>
    [AddComponentMenu("Caravan Stats Buff")]
    public class CaravanStatusEffectBuffComponent : AbstractBuffComponent
    {
        /// <summary>
        /// Which stat of the agent is affected and its modifier value.
        /// <c>AffectedStat</c> is a member of the <see cref="Caravan.Buffs.CaravanStatusEffectBuffComponent"/> class.
        /// </summary>
        [System.Serializable]
        public struct AffectedStat
        {
            /// <summary>
            /// The stat this entry changes. GetStatTypeLocaId maps each member to a localization
            /// key, so a new member also needs a case there or its label id becomes null.
            /// </summary>
            public enum StatType
            {
                SightRadius,
                InventorySize,
                RandomEncounterInterval,
                FightEncounterProbability,
                TreasureEncounterProbability,
                AdditionalSpeed
            }

            public StatType statType;
            /// <summary>
            /// Modifier read according to the component's FunctionType. For example, 0.1 means +0.1
            /// when Additive, a factor of 1.1 when Multiplicative, and +10% when Cumulative.
            /// </summary>
            public float value;
            /// <summary>
            /// Only entries with this set produce a row in GetBuffValueDisplays.
            /// </summary>
            public bool display;
        }

        /// <summary>
        /// Flags mask, so several usages can be combined.
        /// </summary>
        [SerializeField]
        [HideInInspector, EnumFlagMask]
        BuffUsage usage;

        [HideInInspector]
        [SerializeField]
        bool multiplyByAuxiliaries;

        [HideInInspector]
        [SerializeField, Tooltip("Are the values added or multiplied with the base value?")]
        FunctionType functionType;

        [HideInInspector]
        [SerializeField]
        List<AffectedStat> affectedStats;

        public List<AffectedStat> AffectedStats { get { return affectedStats; } }

        public BuffUsage Usage
        {
            get { return usage; }
        }

        public bool MultiplyByAuxiliaries
        {
            get { return multiplyByAuxiliaries; }
        }

        public FunctionType Function { get { return functionType; } }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Creating the list here keeps AffectedStats non-null, so GetBuffValueDisplays can
            // read its Count on a fresh asset.
            if (affectedStats == null)
                affectedStats = new List<AffectedStat>();
        }

        public override IBuffController CreateController(BuffRecord buffRecord, BuffComponentRecord record)
        {
            return new CaravanStatusEffectBuffController(buffRecord, this, record);
        }

        /// <summary>
        /// This subcomponent does not require a specialised record.
        /// </summary>
        /// <returns>Always returns a plain <see cref="BuffComponentRecord"/></returns>
        public override BuffComponentRecord CreateRecord()
        {
            return new BuffComponentRecord(this);
        }

        public override void GetBuffValueDisplays(ref List<BuffValueDisplay> list, HeroRecord hero, BuffComponentRecord componentRecord)
        {
            List<AffectedStat> stats = AffectedStats;
            for (int i = 0, count = stats.Count; i < count; i++)
            {
                AffectedStat stat = stats[i];
                if (stat.display)
                {
                    // A value of zero counts as positive.
                    Color color = stat.value >= 0 ? GameSettings.PositiveColor : GameSettings.NegativeColor;
                    // For fight encounter probability the colouring is inverted: a lower chance,
                    // including zero, is shown in the positive colour.
                    if (stat.statType == AffectedStat.StatType.FightEncounterProbability)
                        color = stat.value <= 0 ? GameSettings.PositiveColor : GameSettings.NegativeColor;
     
                    // Example: value 0.1, Multiplicative, with MultiplyByAuxiliaries on and three
                    // hero plus auxiliary agents, gives 1.1^3 = 1.331, shown as +33% in the
                    // localized culture. Without a hero the count is 1.
                    string text = GetValueString(stat.value, hero, Function, MultiplyByAuxiliaries);
                    list.Add(new BuffValueDisplay
                    {
                        labelLocaId = GetStatTypeLocaId(stat.statType),
                        value = text,
                        color = color
                    });
                }
            }
        }

        public static string GetStatTypeLocaId(AffectedStat.StatType statType)
        {
            const string target = "Buffs.AffectedStat.Name."; // Used for the LocaIdReferences check.
            switch (statType)
            {
                case AffectedStat.StatType.SightRadius:
                    return target + "SightRadius";
                case AffectedStat.StatType.InventorySize:
                    return target + "InventorySize";
                case AffectedStat.StatType.TreasureEncounterProbability:
                    return target + "TreasureEncounterProbability";
                case AffectedStat.StatType.FightEncounterProbability:
                    return target + "FightEncounterProbability";
                case AffectedStat.StatType.RandomEncounterInterval:
                    return target + "RandomEncounterInterval";
                case AffectedStat.StatType.AdditionalSpeed:
                    // AdditionalSpeed reuses the plain Speed key, the same key
                    // StatusEffectBuffComponent uses for its Speed stat.
                    return target + "Speed";
                default:
                    // Reached only for numbers outside the declared members.
                    return null;
            }
        }
    }
}
