using Caravan.Agent;
using Caravan.Shared.Actions.UI;
using elbeRo;
using System.Collections.Generic;
using UnityEngine;

namespace Caravan.Shared.Actions.Agent
{
	/// <summary>
	/// Removes this action's agent from the local caravan. Nothing happens unless the agent has
	/// both a caravan and a sub-caravan.
	/// </summary>
	[AddComponentMenu("Agent/Remove From Caravan")]
	public class RemoveFromCaravan : AgentAction
	{
		#region Parameters

		[SerializeField]
		private bool removeCompleteSubCaravan = false;

		#endregion

		#region Overrides AgentAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			AgentRecord agent = this.GetAgentRecord();
			if (!agent)
				return;

			CaravanRecord caravanRecord = agent.CaravanRecord;
			SubCaravanRecord subCaravanRecord = agent.GetSubCaravan();
			if (!caravanRecord || !subCaravanRecord)
				return;

			// If there is a sub-caravan and the agent is the leader of it, remove everyone
			if (this.removeCompleteSubCaravan == true && agent is HeroRecord)
				caravanRecord.RemoveSubCaravan(subCaravanRecord, true);
			else if (!(agent is HeroRecord))
				subCaravanRecord.RemoveAgent(agent, true);
			else		// Otherwise try to put some agents from the leaving leader's sub-caravan into the other subcaravans
			{
				// Get all agents from the leaving leader's sub-caravan that he brought (should only be auxiliaries or animals)
				List<AgentRecord> agents = new List<AgentRecord>();
				// Only auxiliaries and animals are collected. The last two arguments keep the
				// avatar out and let quest agents in.
				subCaravanRecord.GetAgents(ref agents, AgentBehaviourType.Auxiliary | AgentBehaviourType.Animal, false, true);
			
				// Remove them from the his old sub-caravan
				for (int i = 0; i < agents.Count; i++)
					subCaravanRecord.RemoveAgent(agents[i], true);
			
				// Remove the leader's sub-caravan
				caravanRecord.RemoveSubCaravan(subCaravanRecord, true);

				// Add agents to other sub-caravans if possible
				for (int i = 0; i < agents.Count; i++)
				{
					// This is looked up again for each agent because the previous AddAgent may
					// have filled the slot. The loop stops at the first miss, so the remaining
					// agents stay out of every sub-caravan.
					SubCaravanRecord record = LocalPlayer.Instance.Record.CaravanRecord.FindFirstSubCaravanWithFreeSlots(false);
					if (record)
						record.AddAgent(agents[i], false);
					else
						break;
				}
			}
		}

		#endregion
	}
}
