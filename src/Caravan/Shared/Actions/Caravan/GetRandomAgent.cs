/*
 * Picks a random caravan agent that matches a behaviour-type mask and the avatar and quest-agent
 * filters, and stores it.
 */
using Caravan.Agent;
using elbeRo.Statemachine;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("Caravan/Get Random Agent")]
	public class GetRandomAgent : CaravanAction
	{
		#region Parameters

		[EnumFlagMask]
		[SerializeField]
		private AgentBehaviourType type;

		[Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
		[SerializeField]
		private InstanceParameter store;
		[SerializeField]
		private BoolParameter includeAvatar = true;
		[SerializeField]
		private BoolParameter includeQuestAgents = true;

		#endregion

		#region Overrides CaravanAction

		public override void OnStateEnter()
		{
			// Set parameter
			base.OnStateEnter();

			List<AgentRecord> records = new List<AgentRecord>();
			CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
			caravan.GetAgents(ref records, this.type, this.includeAvatar.Value, this.includeQuestAgents.Value);

			// Random.Range with int arguments excludes its upper bound, so the index is always
			// valid: three agents give 0, 1 or 2. With no matches, store keeps its old value.
			if (records.Count > 0)
				this.store.Value = records[UnityEngine.Random.Range(0, records.Count)];
		}

		#endregion
	}
}
