using System;
using System.Runtime.Serialization;

namespace Caravan.QuestSystem
{
	/// <summary>
	/// This enumeration types represents the different quest states.
	/// Not every set of enumeration types make sense. For example 
	/// the <code>Active</code> <see cref="QuestStateType">flag</see>
	/// does not make sense with neither the <code>Succeeded</code> nor <code>Failed</code>
	/// flag.
	/// </summary>
	[DataContract(Namespace = DataContractNamespaces.N_Quests)]
    [Flags]
	public enum QuestStateType
	{
	    /// <summary>
	    /// Names, not numbers, reach the serialized form, so renames break stored quests. Initial
	    /// is 1, so no member stands for zero.
	    /// </summary>
	    [EnumMember] 
		Initial = 1 << 0,
	    [EnumMember]
		Active = 1 << 1,
	    /// <summary>
	    /// Use this enumeration type if the quest wasn't accepted.
	    /// </summary>
	    [EnumMember]
        Denied = 1 << 2,
	    [EnumMember]
        Succeeded = 1 << 3,
	    [EnumMember]
        Failed = 1 << 4
	}
}
