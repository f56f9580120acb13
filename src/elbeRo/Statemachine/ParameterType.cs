/*
 * Kinds of runtime variable a state machine parameter can hold, from scalars and strings through
 * vectors, rotation and colour to object references. Every member is marked EnumMember, which data
 * contract serialization requires for a value to be written.
 */
using UnityEngine;
using System.Linq.Expressions;
using elbeRo.Statemachine.Conditions;
using System.Runtime.Serialization;

namespace elbeRo.Statemachine
{
	/// <summary>
	/// Parameter type implementation for runtime variables of certain
	/// types.
	/// </summary>
	[System.Serializable]
	[DataContract(Namespace = DataContractNamespaces.N_Statemachine)]
	public enum ParameterType
	{
        [EnumMember]
		Float,
        [EnumMember]
		Int,
        [EnumMember]
		Bool,
        [EnumMember]
		Trigger,
        [EnumMember]
		String,
        [EnumMember]
		Vector2,
        [EnumMember]
		Vector3,
        [EnumMember]
		Quaternion,
        [EnumMember]
		Color,
        [EnumMember]
        Object,
        [EnumMember]
        GameObject,
        [EnumMember]
        Instance
	}
}
