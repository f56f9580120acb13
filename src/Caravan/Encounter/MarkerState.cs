/*
 * Combinable bit flags for marker conditions, each one a data contract member for serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Caravan.Encounter
{
    [DataContract(Namespace = DataContractNamespaces.N_Encounter)]
	[Flags]
	public enum MarkerState
	{
	    [EnumMember]
		Bandits = 1,
	    [EnumMember]
		WildAnimals = 2,
	    [EnumMember]
		Drought = 4,
	    [EnumMember]
		ToxicWell = 8,
	}

}
