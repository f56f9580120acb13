/*
 * Adds water for a zero or positive amount, or tries to remove it for a negative amount, and
 * reports the outcome in a bool parameter.
 */
using elbeRo.Statemachine;
using System;
using UnityEngine;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("Caravan/Add or Remove Water")]
	public class AddRemoveWater : CaravanAction
	{
		#region Parameters

		[Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
		[SerializeField]
		private BoolParameter result;

		[SerializeField]
		private IntParameter waterAmount = 0;

		#endregion

		#region Overrides

		public override void OnStateEnter()
		{
			base.OnStateEnter();
			// Adding always reports true. For -30, the code asks to remove 30, and result is true
			// only when TryRemoveWater returns 0.
			if (this.waterAmount.Value >= 0)
			{
				LocalPlayer.Instance.AddWater(this.waterAmount.Value);
				this.result.Value = true;
			}
			else
				this.result.Value = LocalPlayer.Instance.TryRemoveWater(-this.waterAmount.Value) == 0;
		}

		#endregion
	}
}
