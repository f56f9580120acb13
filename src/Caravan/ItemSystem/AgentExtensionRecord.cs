using Caravan.Agent;
using Caravan.ItemSystem.Extensions;
using Caravan.Encounter;

using elbeRo.Serialization;

using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace Caravan.ItemSystem
{
	/// <summary>
	/// A utility class that represents an item extension that represents another agent on the map.
	/// </summary>
	[Serializable, DataContract()]
	public class AgentExtensionRecord : ItemExtensionRecord
	{
		[SerializeField, DataMember()]
		private AgentRecord agentRecord;

		public AgentExtensionRecord(ItemRecord itemRecord) : base(itemRecord)
		{
			// Each new record builds a fresh AgentRecord from the item's Agent settings, so the
			// item must carry an Agent extension.
			var agentExtension = itemRecord.Item.GetExtension<Extensions.Agent>();
			agentRecord = agentExtension.AgentSettings.CreateRecord();
		}

		/// <summary>
		/// Gets the item record's agent record.
		/// </summary>
		/// <value>The agent record.</value>
		public AgentRecord AgentRecord { get { return agentRecord; } }
	}
}
