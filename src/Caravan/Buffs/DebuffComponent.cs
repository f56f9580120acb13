using System.Collections.Generic;
using UnityEngine;

namespace Caravan.Buffs
{
    /// <summary>
    /// This buff subcomponent sends out the debuffs included in the talent tree.
    /// It does not have usage in buff card (see <see cref="CaravanStatusEffectBuffComponent"/> and <see cref="StatusEffectBuffComponent"/>.
    /// </summary>
    [AddComponentMenu("Debuff")]
    public class DebuffComponent : AbstractBuffComponent
    {
        /// <summary>
        /// The debuffs we apply
        /// </summary>
        [SerializeField]
        [HideInInspector]
        BuffEffectType type = BuffEffectType.All;

        /// <summary>
        /// Our own range
        /// </summary>
        [SerializeField, EnumFlagMask]
        BuffRange range = BuffRange.Hero | BuffRange.SubCaravan;

        /// <summary>
        /// Effect type of our target
        /// Irrelevant if our range is opponent (we always affect opponents)
        /// Will be filtered with our range though (if we apply to ourselves, and need targets, our range needs to be included in the target type)
        /// </summary>
        [SerializeField, EnumFlagMask]
        BuffEffectType targetType = BuffEffectType.All;

        public BuffEffectType Type => type;

        /// <summary>
        /// Range is a flag set. The default combines Hero and SubCaravan.
        /// </summary>
        public BuffRange Range => range;

        public BuffEffectType TargetType => targetType;
        
        /// <summary>
        /// This component only holds Type, Range and TargetType. All filtering described above
        /// happens in DebuffController.
        /// </summary>
        public override IBuffController CreateController(BuffRecord buffRecord, BuffComponentRecord record)
        {
            return new DebuffController(buffRecord, this, record);
        }

        /// <summary>
        /// This subcomponent does not require a specialised record.
        /// </summary>
        /// <returns>Always returns a plain <see cref="BuffComponentRecord"/></returns>
        public override BuffComponentRecord CreateRecord()
        {
            return new BuffComponentRecord(this);
        }

        /// <summary>
        /// Adds nothing, so a debuff component never contributes lines to the details tab.
        /// </summary>
        public override void GetBuffValueDisplays(ref List<BuffValueDisplay> list, Caravan.Agent.HeroRecord hero, BuffComponentRecord componentRecord)
        {
        }
    }
}
