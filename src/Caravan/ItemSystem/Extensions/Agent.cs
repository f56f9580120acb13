using UnityEngine;

using Caravan.Agent;

namespace Caravan.ItemSystem.Extensions
{
	/// <summary>
	/// An extension that is designed to add a Agent component to an item.
	/// </summary>
	[AddComponentMenu("Agent"), DisallowMultipleComponent(typeof(Agent))]
	public class Agent : ItemExtension
	{
		[SerializeField]
		private AgentSettings agent;

		/// <summary>
		/// Gets this item's agent record.
		/// </summary>
		/// <value>The agent record.</value>
		public AgentSettings AgentSettings { get { return agent; } private set { agent = value; } }

		/// <summary>
		/// Creates an agent item extension record.
		/// </summary>
		/// <param name="record">The item record that holds the agent extension.</param>
		/// <returns>An agent item extension record.</returns>
		public override ItemExtensionRecord CreateRecord(ItemRecord record)
		{
			// Every item record of an item with this extension gets its own AgentExtensionRecord.
			return new AgentExtensionRecord(record);
		}
	}
}
