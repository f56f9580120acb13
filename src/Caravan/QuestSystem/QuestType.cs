using System.Runtime.Serialization;

namespace Caravan.QuestSystem
{
    /// <summary>
    /// Serialized by member name; Main is zero and thus the default value.
    /// </summary>
    [DataContract(Namespace = DataContractNamespaces.N_Quests)]
    public enum QuestType
    {
		/// <summary>
		/// The quest belongs to the main scenario.
		/// </summary>
        [EnumMember]
		Main,
		/// <summary>
		/// The quest is a side quest.
		/// </summary>
        [EnumMember]
		Side
	}
}
