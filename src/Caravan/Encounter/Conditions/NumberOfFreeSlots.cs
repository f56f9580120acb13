/*
 * Compares the caravan's free slot count, queried with a false flag, with a fixed number using the
 * chosen comparer.
 */
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Encounter.Conditions
{
	[AddComponentMenu("Caravan/Number of Free Slots")]
	public class NumberOfFreeSlots : CaravanCondition
	{
		[SerializeField]
		private int numberOfFreeSlots = 0;
		
		[SerializeField]
		private Comparer comparer = Comparer.Greater;
		
		public override bool Validate(ConditionContext context = null)
		{
			return StatemachineUtils.CompareInt(LocalPlayer.Instance.Record.CaravanRecord.GetNumberOfFreeSlots(false), numberOfFreeSlots, comparer);
		}
	}
}
