/*
 * Holds the settings for a water gain: an amount, a probability and an auxiliary-scaling flag.
 * CreateController passes them to a GainWaterBuffController. The display row shows the
 * probability, not the amount.
 */
using System.Collections.Generic;
using UnityEngine;
using Caravan.Agent;

namespace Caravan.Buffs
{
    /// <summary>
    /// This buff subcomponent lets the hero gain water.
    /// </summary>
    [AddComponentMenu("Gain Water")]
    public class GainWaterBuffComponent : AbstractBuffComponent
    {
        [SerializeField]
        bool multiplyByAuxiliaries;

        [SerializeField]
        int amount = 10;

        [SerializeField]
        float propability = 0.05f;

        public int Amount { get { return amount; } }
        public float Propability { get { return propability; } }
        public bool MultiplyByAuxiliaries { get { return multiplyByAuxiliaries; } }

        public override IBuffController CreateController(BuffRecord buffRecord, BuffComponentRecord record)
        {
            return new GainWaterBuffController(buffRecord, this, record);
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
            // The colour depends on the sign of the probability; zero is shown as positive.
            Color color = propability >= 0 ? GameSettings.PositiveColor : GameSettings.NegativeColor;

            // The probability is formatted as a cumulative percentage, so 0.05 reads "+5%". With
            // scaling on and two hero plus auxiliary agents, 0.05 × 2 = 0.1 reads "+10%".
            string text = GetValueString(propability, hero, FunctionType.Cumulative, MultiplyByAuxiliaries);
            list.Add(new BuffValueDisplay
            {
                labelLocaId = "Buffs.AffectedStat.Name.Water",
                value = text,
                color = color
            });
        }
    }
}
