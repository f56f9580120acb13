/*
 * When its state is entered, this action gives the resolved agent record a quest id, or clears it.
 * The quest is either picked in the inspector or taken from the quest state machine that owns this
 * action.
 */
using Caravan.Agent;
using Caravan.Shared.Actions.UI;
using Caravan.QuestSystem;
using elbeRo;
using elbeRo.Statemachine;
using System;
using UnityEngine;

namespace Caravan.Shared.Actions.Agent
{
	[AddComponentMenu("Agent/Set Quest")]
	public class SetQuest : AgentAction
	{
		#region Parameters

		[HideInInspector]
		[Parameter(AllowedType = ParameterAttribute.Type.All, ClassType = typeof(QuestAsset))]
		[SerializeField]
		protected ObjectParameter quest;

		[HideInInspector]
		[SerializeField]
		private bool selfQuest = false;

		#endregion

		#region Properties

		/// <summary>
		/// With selfQuest set, the quest is the Controller of the parent's state machine, cast to
		/// QuestStatemachine and then to QuestAsset. Otherwise it is the quest parameter's value.
		/// </summary>
		public QuestAsset Quest { get { return this.selfQuest ? (this.Parent.ParentStatemachine as QuestStatemachine).Controller as QuestAsset : this.quest.Value as QuestAsset; } }

		#endregion

		#region Overrides AgentAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			AgentRecord record = this.GetAgentRecord();
			if (record)
			{
				// A missing quest writes QuestAsset.InvalidId, so any earlier quest on the agent
				// is cleared rather than kept.
				if (this.Quest)
					record.QuestId = this.Quest.Id;
				else
					record.QuestId = QuestAsset.InvalidId;
			}
		}

		#endregion
	}
}
