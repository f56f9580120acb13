/*
 * Makes the local player rest for a time value set through a time-styled float parameter.
 */
using Caravan.Attributes;
using Caravan.GameTime;
using elbeRo.Statemachine;
using System;
using UnityEngine;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("Caravan/Force Resting For Time")]
	public class ForceRestingTime : CaravanAction
	{
		#region Fields

		/// <summary>
		/// The Time attribute lets this field take a literal value or a parameter reference.
		/// </summary>
		[Time(AllowedType = ParameterAttribute.Type.All)]
		[SerializeField]
		private FloatParameter time;

		#endregion

		#region Overrides CaravanAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			// Store previous caravan state
			CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
			CaravanMovementState previousState = caravan.MovementState;
			bool wasInDeadZone = caravan.IsInDeadZone;

			// Unlike ForceResting, the float goes to Rest as it is, with no conversion from hours.
			LocalPlayer.Instance.Rest(this.time.Value);
		}

		#endregion
	}
}
