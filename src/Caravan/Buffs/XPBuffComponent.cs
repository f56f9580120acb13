/*
 * Holds a fixed experience amount for an XPBuffController and shows it in the display row as an
 * additive value, labelled with the bare key "XP".
 */
using System.Collections.Generic;
using Caravan.Agent;
using UnityEngine;

namespace Caravan.Buffs
{
    [AddComponentMenu("Experience")]
    public class XPBuffComponent : AbstractBuffComponent
    {
        [SerializeField]
        int amount;

        public int Amount { get { return amount; } }

        public override IBuffController CreateController(BuffRecord buffRecord, BuffComponentRecord record)
        {
            return new XPBuffController(buffRecord, this, record);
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
            // Zero or more uses the positive colour.
            Color color = amount >= 0 ? GameSettings.PositiveColor : GameSettings.NegativeColor;
            // Scaling is switched off here, so the amount is never multiplied by the agent count:
            // 5 reads "+5" and -5 reads "-5".
            string text = GetValueString(amount, hero, FunctionType.Additive, false);
            list.Add(new BuffValueDisplay
            {
                labelLocaId = "XP",
                value = text,
                color = color
            });
        }
    }
}
