/*
 * Passes as soon as any hero in the caravan, with the avatar and quest agents included, has the
 * chosen profession and a rank that passes the comparison against the configured number.
 */
using Caravan.Agent;
using UnityEngine;
using elbeRo.Statemachine;
using System.Collections.Generic;

namespace Caravan.Encounter.Conditions
{
	[AddComponentMenu("Caravan/ProfessionLevel")]
	public class ProfessionLevel : CaravanCondition
	{
		[SerializeField]
		[Tooltip("The minimum rank.")]
		private int rank = 0;
		
		[Tooltip("The profession type.")]
		[SerializeField]
		private HeroProfessionType professionType = HeroProfessionType.CaravanMaster;
		
		[SerializeField]
		private Comparer comparer = Comparer.Greater;
		
		/// <summary>
		/// Buffer reused across calls; it is cleared at the start of each Validate.
		/// </summary>
		private List<AgentRecord> tempList = new List<AgentRecord>();
		
		public override bool Validate(ConditionContext context = null)
		{
			tempList.Clear();
			LocalPlayer.Instance.Record.CaravanRecord.GetAgents(ref tempList, AgentBehaviourType.Hero, true, true);
			
			// i holds the agent count, read once, while j walks the list.
			for (int i = tempList.Count, j = 0; j < i; j++)
			{
				// Agents that are not HeroRecord become null through the as-cast and are skipped.
				HeroRecord record = tempList[j] as HeroRecord;
				
				if (record != null && record.ProfessionType == professionType)
				{
					if (StatemachineUtils.CompareInt(record.Attributes.rank, rank, comparer))
					{
						return true;
					}
				}
			}
			
			return false;
		}
	}
}
