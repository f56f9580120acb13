/*
 * Six trading good rarity levels, each a distinct bit from 1 to 32, all marked as data contract
 * members for serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Caravan.ItemSystem
{
    [DataContract(Namespace = DataContractNamespaces.N_ItemSystem)]
    [Flags]
	public enum TradingGoodRarity
	{
	    [EnumMember]
        Abundance = 1 << 0,
	    [EnumMember]
        Common = 1 << 1,
	    [EnumMember]
        Normal = 1 << 2,
	    [EnumMember]
        Uncommon = 1 << 3,
	    [EnumMember]
        Rare = 1 << 4,
	    [EnumMember]
        ExtremelyScarce = 1 << 5
	}
}
