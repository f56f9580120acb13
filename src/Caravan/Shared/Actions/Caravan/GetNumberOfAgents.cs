/*
 * Counts the caravan agents that match a behaviour-type mask and the avatar and quest-agent
 * filters, then stores the count.
 */
using Caravan.Agent;
using elbeRo.Statemachine;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("Caravan/Get Number Of Agents")]
	public class GetNumberOfAgents : CaravanAction
	{
		#region Parameters

		/// <summary>
		/// Flag mask, so several behaviour types can be combined, for example Auxiliary together
		/// with Animal.
		/// </summary>
		[EnumFlagMask]
		[SerializeField]
		private AgentBehaviourType type;

		[Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
		[SerializeField]
		private IntParameter store;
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
			// A fresh list is filled on every entry. Only its Count is stored, so the list is not
			// kept.
			caravan.GetAgents(ref records, this.type, this.includeAvatar.Value, this.includeQuestAgents.Value);

			this.store.Value = records.Count;
		}

		#endregion
	}
}
