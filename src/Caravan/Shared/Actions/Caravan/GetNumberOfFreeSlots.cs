/*
 * Stores the number of free agent slots in the local player's caravan into an int parameter.
 */
using elbeRo.Statemachine;
using System;
using UnityEngine;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("Caravan/Get Number Of Free Slots")]
	public class GetNumberOfFreeSlots : CaravanAction
	{
		#region Parameters

		[SerializeField]
		[Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
		private IntParameter store;

		#endregion

		#region Overrides CaravanAction

		public override void OnStateEnter()
		{
			// Set parameter
			base.OnStateEnter();

			CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
			// The false argument is passed through unchanged to GetNumberOfFreeSlots.
			this.store.Value = caravan.GetNumberOfFreeSlots(false);
		}

		#endregion
	}
}
