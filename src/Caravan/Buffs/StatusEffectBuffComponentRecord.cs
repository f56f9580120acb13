/*
 * Extends a status effect component's saved record with the randomly picked stat index; -1 means
 * no stat was picked, so all listed stats apply.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace Caravan.Buffs
{
    [Serializable, DataContract]
    public class StatusEffectBuffComponentRecord : BuffComponentRecord
    {
        [DataMember, SerializeField] private int pickedStat = -1;
        
        public StatusEffectBuffComponentRecord(StatusEffectBuffComponent component)
            : base(component) { }

        [IgnoreDataMember]
        public int PickedStat
        {
            get { return pickedStat; }
            set { pickedStat = value; }
        }
    }
}
