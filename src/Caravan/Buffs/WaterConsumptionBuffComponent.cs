/*
 * Settings for changing water consumption by an amount that is either added or used as a factor.
 * It has flags for auxiliary scaling and for applying to the whole caravan. The display row
 * formats the amount according to the additive flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Caravan.Buffs
{
    [AddComponentMenu("Water Consumption")]
    public class WaterConsumptionBuffComponent : AbstractBuffComponent
    {
        [SerializeField]
        float amount;

        [SerializeField]
        bool multiplyByAuxiliaries;

        [SerializeField]
        bool additive;

        [SerializeField]
        bool wholeCaravan;

        public float Amount { get { return amount; } }
        public bool MultiplyByAuxiliaries { get { return multiplyByAuxiliaries; } }
        public bool Additive { get { return additive; } }
        public bool WholeCaravan { get { return wholeCaravan; } }

        public override IBuffController CreateController(BuffRecord buffRecord, BuffComponentRecord record)
        {
            return new WaterConsumptionBuffController(buffRecord, this, record);
        }

        /// <summary>
        /// This subcomponent does not require a specialised record.
        /// </summary>
        /// <returns>Always returns a plain <see cref="BuffComponentRecord"/></returns>
        public override BuffComponentRecord CreateRecord()
        {
            return new BuffComponentRecord(this);
        }

        public override void GetBuffValueDisplays(ref List<BuffValueDisplay> list, Caravan.Agent.HeroRecord hero, BuffComponentRecord componentRecord)
        {
            // Amounts of 1 or less use the positive colour in both modes; larger ones use the
            // negative colour.
            Color color = amount <= 1 ? GameSettings.PositiveColor : GameSettings.NegativeColor;

            // Multiplicative example: 0.8 reads "-20%". With scaling on and two hero plus
            // auxiliary agents, 0.8^2 = 0.64 reads "-36%". In additive mode, 2 reads "+2".
            string text = GetValueString(amount, hero, Additive ? FunctionType.Additive : FunctionType.Multiplicative, MultiplyByAuxiliaries);
            list.Add(new BuffValueDisplay
            {
                labelLocaId = "Buffs.AffectedStat.Name.WaterConsumption",
                value = text,
                color = color
            });
        }
    }
}
