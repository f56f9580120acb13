using System;
using System.Runtime.Serialization;

namespace Caravan.QuestSystem
{
	/// <summary>
	/// The saved status of one sub quest state of a quest, found by the hash of the state's unique name.
	/// </summary>
	[DataContract(Namespace = DataContractNamespaces.N_Quests)]
	[Serializable]
	public class SubQuestStateRecord
	{
		[DataMember]
		public int subQuestStateUniqueHash;

		[DataMember]
		public SubQuestStateStatus status = SubQuestStateStatus.Pending;

		public SubQuestStateRecord(int subQuestStateUniqueHash)
		{
			this.subQuestStateUniqueHash = subQuestStateUniqueHash;
		}
	}
}
