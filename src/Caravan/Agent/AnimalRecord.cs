namespace Caravan.Agent
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// The saved state of a pack animal of a sub caravan.
	/// </summary>
	[Serializable]
	[DataContract]
	public class AnimalRecord : AgentRecord
	{
		[IgnoreDataMember]
		public override AgentBehaviourType AgentBehaviourType { get { return global::Caravan.AgentBehaviourType.Animal; } }

		public AnimalRecord(AgentSettings agentSettings, CaravanRecord caravanRecord, string subCaravanRecordGUID) : base(agentSettings, null, caravanRecord, subCaravanRecordGUID)
		{
		}

		/// <summary>
		/// The localized kind of animal.
		/// </summary>
		public override string GetLocalizedAgentClass()
		{
			AnimalBehaviour animal = Settings.GetBehaviour<AnimalBehaviour>();
			return animal ? animal.GetLocalizedTypeName() : base.GetLocalizedAgentClass();
		}
	}
}
