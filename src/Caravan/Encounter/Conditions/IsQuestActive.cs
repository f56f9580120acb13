/*
 * Compares a quest record's active flag with the serialized value. A missing quest, player, player
 * record or record gives false, so with active set to false a missing record still fails.
 */
using Caravan.QuestSystem;
using elbeRo.Serialization;
using UnityEngine;

namespace Caravan.Encounter.Conditions
{
	[AddComponentMenu("Quest/Is Quest Active")]
	public class IsQuestActive : QuestCondition
	{
		[SerializeField, HideInInspector]
		private bool active = true;
		
		public override bool Validate(ConditionContext context = null)
		{
			LocalPlayer player = LocalPlayer.Instance;
			
			if (Quest && player != null && player.Record != null)
			{
				QuestRecord settingsRecord = QuestUtility.CreateOrLoadRecord(Quest);
				
				if (settingsRecord)
				{
					return settingsRecord.IsActive == active;
				}
			}
			
			return false;
		}
	}
}
