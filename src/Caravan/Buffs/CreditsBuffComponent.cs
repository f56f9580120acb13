/*
 * Configures a credits change as a serialized asset. It holds an amount, a probability, and flags
 * for scaling by auxiliaries and for using marker reputation, all read-only through properties.
 * CreateController wraps the asset in a CreditsBuffController, and GetBuffValueDisplays shows only
 * the amount, as an additive value.
 */
using System.Collections.Generic;
using UnityEngine;
using Caravan.Agent;

namespace Caravan.Buffs
{
    /// <summary>
    /// This buff subcomponent changes the credits.
    /// </summary>
    [AddComponentMenu("Credits")]
    public class CreditsBuffComponent : AbstractBuffComponent
    {
        [HideInInspector]
        [SerializeField]
        bool useMarkerReputation;

        [SerializeField]
        [HideInInspector]
        bool multiplyByAuxiliaries;

        [SerializeField]
        [HideInInspector]
        int amount = 10;

        [HideInInspector]
        [SerializeField]
        float propability = 0.05f;

        public int Amount { get { return amount; } }
        public float Propability { get { return propability; } }
        public bool MultiplyByAuxiliaries { get { return multiplyByAuxiliaries; } }
        public bool UseMarkerReputation { get { return useMarkerReputation; } }

        public override IBuffController CreateController(BuffRecord buffRecord, BuffComponentRecord record)
        {
            return new CreditsBuffController(buffRecord, this, record);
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
            // The colour follows the sign of the unscaled amount; zero counts as positive.
            Color color = amount >= 0 ? GameSettings.PositiveColor : GameSettings.NegativeColor;

            // Always formatted as additive. For example, amount 10 with scaling on and three hero
            // plus auxiliary agents reads "+30". A negative amount keeps its own minus sign.
            string text = GetValueString(amount, hero, FunctionType.Additive, MultiplyByAuxiliaries);
            list.Add(new BuffValueDisplay
            {
                labelLocaId = "Credits",
                value = text,
                color = color
            });
        }
    }
}
