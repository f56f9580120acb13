/*
 * Settings for a health change of amountPerInterval every CaravanTime interval. It has a BuffRange
 * flags mask, which defaults to the hero, and an auxiliary-scaling flag. HealthBuffController
 * receives the asset and a plain record. The display row shows only the per-interval amount, not
 * the interval or the range.
 */
using System;
using System.Collections.Generic;
using Caravan.Agent;
using Caravan.GameTime;
using UnityEngine;

namespace Caravan.Buffs
{
    /// <summary>
    /// This buff subcomponent regenerates or makes damage on the hero health.
    /// </summary>
    [AddComponentMenu("Health Buff")]
    public class HealthBuffComponent : AbstractBuffComponent
    {
        [SerializeField]
        CaravanTime interval;

        [SerializeField]
        int amountPerInterval;

        [SerializeField]
        bool multiplyByAuxiliaries;

        /// <summary>
        /// Flags mask, so several ranges can be combined; it defaults to the hero alone.
        /// </summary>
        [SerializeField]
        [EnumFlagMask]
        BuffRange range = BuffRange.Hero;

        public CaravanTime Interval { get { return interval; } }
        public int AmountPerInterval { get { return amountPerInterval; } }
        public bool MultiplyByAuxiliaries { get { return multiplyByAuxiliaries; } }
        public BuffRange Range { get { return range; } }

        public override IBuffController CreateController(BuffRecord buffRecord, BuffComponentRecord record)
        {
            return new HealthBuffController(buffRecord, this, record);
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
            // The sign of the unscaled amount picks the colour: a negative amount uses the
            // negative colour, and zero uses the positive one.
            Color color = amountPerInterval >= 0 ? GameSettings.PositiveColor : GameSettings.NegativeColor;

            // Additive formatting. For example, -3 with scaling on and four hero plus auxiliary
            // agents gives -12, printed as "-12" because negative numbers carry their own sign.
            string text = GetValueString(amountPerInterval, hero, FunctionType.Additive, multiplyByAuxiliaries);
            list.Add(new BuffValueDisplay
            {
                labelLocaId = "Buffs.AffectedStat.Name.Health",
                value = text,
                color = color
            });
        }
    }
}
