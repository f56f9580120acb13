/*
 * Reads a sub-quest state value by hash from the quest's record and compares it with a fixed
 * number using the chosen comparer. The name is hashed only in OnEnable, so changing subQuestState
 * at runtime has no effect until the next enable. A missing quest, player, record or state entry
 * gives false.
 */
using Caravan.QuestSystem;
using elbeRo.Graphs;
using elbeRo.Serialization;
using elbeRo.Statemachine;
using System.Collections.Generic;
using UnityEngine;

namespace Caravan.Encounter.Conditions
{
	[AddComponentMenu("Quest/Check SubQuestState")]
	public class IsSubQuestStateSet : QuestCondition
	{
		[SerializeField, HideInInspector]
		private string subQuestState = null;
		
		[SerializeField, HideInInspector]
		private int value;
		
		private int subQuestStateHash;
		
		[SerializeField]
		private Comparer comparer = Comparer.Greater;

		protected override void OnEnable()
		{
			base.OnEnable();
			subQuestStateHash = GraphUtilities.StringToHash(subQuestState);
		}

		public override bool Validate(ConditionContext context = null)
		{
			LocalPlayer player = LocalPlayer.Instance;
			
			if (Quest && player != null && player.Record != null)
			{
				QuestRecord settingsRecord = QuestUtility.CreateOrLoadRecord(Quest);
				// This local shadows the serialized field, which is reached as this.value below.
				int value;
				
				if (settingsRecord && settingsRecord.TryGetSubQuestStateValue(subQuestStateHash, out value))
				{
					return StatemachineUtils.CompareInt(value, this.value, comparer);
				}
			}
			
			return false;
		}
	}
}
