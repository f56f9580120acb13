/*
 * Heals every sub-caravan of the local player's caravan, either back to full or by a fixed amount,
 * optionally showing the gain.
 */
using Caravan.Agent;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("Caravan/Add Health")]
	public class AddHealth : CaravanAction
	{
		#region Parameters

		[SerializeField]
		private IntParameter healthAmount = default(IntParameter);
		[SerializeField]
		private BoolParameter restoreFullHealth = true;
		[SerializeField]
		[Tooltip("Should the amount of added health be shown above the agents?")]
		private BoolParameter showMessage = false;

		#endregion

		#region Overrides CaravanAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			// Add life points to all heroes
			CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
			for (int i = 0, cnt = caravan.NumSubCaravans; i < cnt; i++)
			{
				SubCaravanRecord sub = caravan.GetSubCaravanAt(i);
				// A full restore adds the gap to the maximum: a maximum of 120 and current health
				// of 85 adds 35. The healthAmount field is used only when restoreFullHealth is
				// false.
				if (this.restoreFullHealth.Value == true)
					sub.AddHealthpoints(sub.GetMaxHealth() - sub.GetHealth(), this.showMessage.Value);
				else
					sub.AddHealthpoints(healthAmount.Value, this.showMessage.Value);
			}
		}

		#endregion
	}
}
