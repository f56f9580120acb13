/*
 * Compares the water held in the caravan's waterskins with a fixed amount using the chosen
 * comparer.
 */
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Encounter.Conditions
{
	[AddComponentMenu("Caravan/Water Amount")]
	public class WaterAmount : CaravanCondition
	{
		[SerializeField]
		private int waterAmount = 0;
	
		[SerializeField]
		private Comparer comparer = Comparer.Greater;
	
		public override bool Validate(ConditionContext context = null)
		{
			int amount = LocalPlayer.Instance.Record.CaravanRecord.GetWaterInWaterskins();
			return StatemachineUtils.CompareInt(amount, waterAmount, comparer);
		}
	}
}
