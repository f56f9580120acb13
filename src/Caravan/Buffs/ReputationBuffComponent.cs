using System.Collections.Generic;
using UnityEngine;

namespace Caravan.Buffs
{
    /// <summary>
    /// This buff subcomponent changes the reputation or benefit points. Either globally or a reputation of a certain object in game.
    /// </summary>
    [AddComponentMenu("Reputation")]
    public class ReputationBuffComponent : AbstractBuffComponent
    {
        [SerializeField]
        bool multiplyByAuxiliaries;

        [SerializeField]
        int amount = 10;

        /// <summary>
        /// Amount and propability are read only through the properties. This component does no work
        /// with them itself.
        /// </summary>
        [SerializeField]
        float propability = 0.05f;

        public int Amount { get { return amount; } }
        public float Propability { get { return propability; } }
        public bool MultiplyByAuxiliaries { get { return multiplyByAuxiliaries; } }

        public override IBuffController CreateController(BuffRecord buffRecord, BuffComponentRecord record)
        {
            return new ReputationBuffController(buffRecord, this, record);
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
        /// Adds nothing, so reputation changes never appear in the details tab.
        /// </summary>
        public override void GetBuffValueDisplays(ref List<BuffValueDisplay> list, Caravan.Agent.HeroRecord hero, BuffComponentRecord componentRecord)
        {
        }
    }
}
