/*
 * Describes encounter stat modifiers for a hero or other agents. It holds a list of AffectedStat
 * entries, the range they reach, how their values combine, and whether all apply or one is picked
 * at random. Unlike the other components it creates a StatusEffectBuffComponentRecord, which
 * CreateController casts back before building the StatusEffectBuffController. GetBuffValueDisplays
 * reads that record's PickedStat to show only the chosen entry. Each shown entry goes through
 * AddStat, which colours it by sign and range and formats it with GetValueString.
 */
using System;
using System.Collections.Generic;
using Caravan.Agent;
using UnityEngine;

namespace Caravan.Buffs
{
    /// <summary>
    /// This buff subcomponent defines the effect on a hero (or agent in general). <br/>
    /// It is applied in the encounters (it will not change the value permanetly). <br/>
    /// For this use the <see cref="CaravanStatusEffectBuffComponent"/>.
    /// </summary>
    [AddComponentMenu("Stats Buff")]
    public class StatusEffectBuffComponent : AbstractBuffComponent
    {
        /// <summary>
        /// Contains the stat type affected and the modifier
        /// <c>AffectedStat</c> is a member of the <see cref="Caravan.Buffs.StatusEffectBuffComponent"/> class.
        /// </summary>
        [System.Serializable]
        public struct AffectedStat
        {
            /// <summary>
            /// Each member needs a case in GetStatTypeLocaId; otherwise the row's label id is null.
            /// </summary>
            public enum StatType
            {
                Speed,
                Defensive,
                Offensive,
                Guile,
                MaxHealth,
                Aggressive,
                Rational,
                Emotional,
                InventorySize
            }

            public StatType statType;
            public float value;
            /// <summary>
            /// Ignored when a single random stat is shown: the picked entry is displayed even with
            /// this off.
            /// </summary>
            public bool display;
        }

        /// <summary>
        /// Flags mask. AddStat swaps the colours only when the range equals Opponent exactly, so
        /// Opponent combined with another flag uses normal colouring.
        /// </summary>
        [HideInInspector]
        [SerializeField, EnumFlagMask]
        BuffRange range;

        [SerializeField, EnumFlagMask]
        [HideInInspector]
        BuffUsage usage;

        [SerializeField]
        [HideInInspector]
        bool multiplyByAuxiliaries;

        [SerializeField]
        [HideInInspector, Tooltip("Are the values added or multiplied with the base value?")]
        FunctionType functionType;

        [SerializeField]
        [HideInInspector]
        List<AffectedStat> affectedStats;

        /// <summary>
        /// When set and a record is given, GetBuffValueDisplays shows only the entry whose index
        /// the record stores in PickedStat.
        /// </summary>
        [SerializeField, HideInInspector, Tooltip("Pick one random stat from the list instead of applying all")]
        bool pickRandomStat;

        public List<AffectedStat> AffectedStats
        {
            get { return affectedStats; }
        }

        public BuffUsage Usage
        {
            get { return usage; }
        }

        public BuffRange Range
        {
            get { return range; }
        }

        public bool MultiplyByAuxiliaries
        {
            get { return multiplyByAuxiliaries; }
        }

        public FunctionType Function
        {
            get { return functionType; }
        }

        public bool PickRandomStat { get { return pickRandomStat; } }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Keeps AffectedStats non-null for a fresh asset, so the display code can read Count.
            if (affectedStats == null)
                affectedStats = new List<AffectedStat>();
        }

        public override IBuffController CreateController(BuffRecord buffRecord, BuffComponentRecord record)
        {
            // CreateRecord supplies the matching record type. A plain BuffComponentRecord passed
            // here becomes null through the as-cast.
            return new StatusEffectBuffController(buffRecord, this, record as StatusEffectBuffComponentRecord);
        }

        public override BuffComponentRecord CreateRecord()
        {
            return new StatusEffectBuffComponentRecord(this);
        }

        public override void GetBuffValueDisplays(ref List<BuffValueDisplay> list, HeroRecord hero, BuffComponentRecord componentRecord)
        {
            // If no record is given, or pickRandomStat is off, the else branch lists every entry
            // flagged for display instead.
            if (pickRandomStat && componentRecord)
            {
                StatusEffectBuffComponentRecord statusEffectBuffComponentRecord = componentRecord as StatusEffectBuffComponentRecord;
                // PickedStat must be a valid index. A value such as -1 or Count adds no row at
                // all.
                if (statusEffectBuffComponentRecord != null && statusEffectBuffComponentRecord.PickedStat >= 0 && statusEffectBuffComponentRecord.PickedStat < AffectedStats.Count)
                {
                    AffectedStat stat = AffectedStats[statusEffectBuffComponentRecord.PickedStat];
                    AddStat(stat, hero, ref list);
                }
            }
            else
            {
                List<AffectedStat> stats = AffectedStats;
                for (int i = 0, count = stats.Count; i < count; i++)
                {
                    AffectedStat stat = stats[i];
                    if (stat.display)
                        AddStat(stat, hero, ref list);
                }
            }
            
        }

        void AddStat(AffectedStat stat, HeroRecord hero, ref List<BuffValueDisplay> list)
        {
            // Overwritten by both branches below.
            Color color = GameSettings.PositiveColor;
            if (range != BuffRange.Opponent)
            {
                color = stat.value >= 0 ? GameSettings.PositiveColor : GameSettings.NegativeColor;
            }
            else
            {
                // For an Opponent range the colours are swapped: a value of 0.2 is shown in the
                // negative colour, and -0.2 in the positive one.
                color = stat.value >= 0 ? GameSettings.NegativeColor : GameSettings.PositiveColor;
            }

            // Example: value 0.2, Cumulative, with scaling on and two hero plus auxiliary agents,
            // gives 0.4, shown as "+40%".
            string text = GetValueString(stat.value, hero, Function, MultiplyByAuxiliaries);

            list.Add(new BuffValueDisplay
            {
                labelLocaId = GetStatTypeLocaId(stat.statType),
                value = text,
                color = color
            });
        }

        public static string GetStatTypeLocaId(AffectedStat.StatType statType)
        {
            const string target = "Buffs.AffectedStat.Name."; // Used for the LocaIdReferences check.
            switch (statType)
            {
                case AffectedStat.StatType.Speed:
                    return target + "Speed";
                case AffectedStat.StatType.MaxHealth:
                    // Several keys differ from the member names: MaxHealth maps to Health,
                    // Offensive to Offense, Defensive to Defense and Aggressive to Aggression.
                    return target + "Health";
                case AffectedStat.StatType.Offensive:
                    return target + "Offense";
                case AffectedStat.StatType.Defensive:
                    return target + "Defense";
                case AffectedStat.StatType.Guile:
                    return target + "Guile";
                case AffectedStat.StatType.Aggressive:
                    return target + "Aggression";
                case AffectedStat.StatType.Rational:
                    return target + "Rational";
                case AffectedStat.StatType.Emotional:
                    return target + "Emotional";
                case AffectedStat.StatType.InventorySize:
                    return target + "InventorySize";
                default:
                    // Reached only for values outside the declared members.
                    return null;
            }
        }
    }
}
