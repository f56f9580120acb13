using System.Runtime.Serialization;

namespace Caravan.QuestSystem
{
	/// <summary>
	/// This enumeration type represents the state of a sub quest.
	/// You can mark sub quests as pending(<code>Pending</code>), currently
	/// running(<code>Running</code>) and finished (<code>Succeeded</code>).
	/// </summary>
	[DataContract(Namespace = DataContractNamespaces.N_Quests)]
    public enum SubQuestStateStatus
    {
        /// <summary>
        /// Not flags: a sub quest holds exactly one status. Pending is zero, the default.
        /// </summary>
        [EnumMember]
		Pending,
        [EnumMember]
		Running,
        [EnumMember]
		Succeeded
	}
}
