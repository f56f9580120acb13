namespace Caravan.Agent
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// The saved state of an auxiliary (a helper) of a sub caravan.
	/// </summary>
	[Serializable]
	[DataContract]
	public class AuxiliaryRecord : AgentRecord
	{
		[IgnoreDataMember]
		public override AgentBehaviourType AgentBehaviourType { get { return global::Caravan.AgentBehaviourType.Auxiliary; } }

		public AuxiliaryRecord(AgentSettings agentSettings, CaravanRecord caravanRecord, string subCaravanRecordGUID) : base(agentSettings, null, caravanRecord, subCaravanRecordGUID)
		{
		}
	}
}
