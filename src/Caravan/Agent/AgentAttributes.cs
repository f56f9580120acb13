/*
 * Holds an agent's serializable base values: health and its maximum, credits, skin, speed and
 * extra inventory size. The stat fields take int literals, so Buffs.IntStat must accept an
 * implicit conversion from int. Both Unity serialization and DataContract serialization pick up
 * the fields.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;

namespace Caravan.Agent
{
    [System.Serializable]
    [DataContract]
    public class AgentAttributes
    {
        [SerializeField]
        [DataMember]
        public Buffs.IntStat health = 120;
        [SerializeField]
        [DataMember]
        public Buffs.IntStat maxHealth = 120;
        [SerializeField]
        [DataMember]
        [elbeRo.Clamp(0, int.MaxValue)]
        public int credits = 0;
        [SerializeField]
        [DataMember]
        [EnumFlagMask]
        public SpineSkinType skinType;
        [SerializeField]
        [DataMember]
        public string skinName = string.Empty;
        [SerializeField]
        [DataMember]
        public Buffs.IntStat speed = 8;
        [SerializeField]
        [DataMember]
        public Buffs.IntStat inventorySizeIncrease = 0;
    }
}
