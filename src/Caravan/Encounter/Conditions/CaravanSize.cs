/*
 * Counts the caravan agents that match a behaviour-type mask, optionally including the avatar and
 * quest agents, and compares the count with a fixed size using the chosen comparer.
 */
using System.Collections.Generic;
using Caravan.Agent;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Encounter.Conditions
{
	[AddComponentMenu("Caravan/Caravan Size")]
	public class CaravanSize : CaravanCondition
	{
		[SerializeField]
		private int size = 0;
	
		[SerializeField]
		[EnumFlagMask]
		private AgentBehaviourType type = AgentBehaviourType.All;
	
		[SerializeField]
		private bool includeAvatar = true;

		[SerializeField]
		private bool includeQuestAgents = true;

		[SerializeField]
		private Comparer comparer = Comparer.Greater;
	
		/// <summary>
		/// Reused on every call instead of allocating a new list; Validate clears it first, so no
		/// entries from an earlier call remain.
		/// </summary>
		private List<AgentRecord> tempList = new List<AgentRecord>();
	
		public override bool Validate(ConditionContext context = null)
		{
			tempList.Clear();
			LocalPlayer.Instance.Record.CaravanRecord.GetAgents(ref tempList, type, includeAvatar, includeQuestAgents);
			return StatemachineUtils.CompareInt(tempList.Count, size, comparer);
		}
	}
}
