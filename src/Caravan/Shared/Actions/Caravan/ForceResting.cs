/*
 * Makes the local player rest for a number of whole hours, converted into caravan time.
 */
using Caravan.GameTime;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("Caravan/Force Resting (Hours)")]
	public class ForceResting : CaravanAction
	{
		#region Fields

		[SerializeField]
		private IntParameter hours;

		#endregion

		#region Overrides CaravanAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			// Store previous caravan state
			CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
			CaravanMovementState previousState = caravan.MovementState;
			bool wasInDeadZone = caravan.IsInDeadZone;

			// Hours are converted with CaravanTime.FromHours before Rest is called, for example 8
			// hours into its caravan-time equivalent.
			LocalPlayer.Instance.Rest(CaravanTime.FromHours(this.hours.Value));
		}

		#endregion
	}
}
