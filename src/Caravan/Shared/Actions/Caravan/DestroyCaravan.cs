/*
 * Destroys the caravan record held in a parameter when the state is entered.
 */
using Caravan.GameTime;
using elbeRo.Statemachine;
using System;
using UnityEngine;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("Caravan/Destroy Caravan")]
	public class DestroyCaravan : CaravanAction
	{
		#region Fields

		[SerializeField]
		[Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
		private InstanceParameter caravanRecord;

		#endregion

		#region Overrides CaravanAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			// The type check skips the call when the parameter holds nothing or holds something
			// other than a CaravanRecord.
			if (this.caravanRecord.Value is CaravanRecord)
				CaravanManager.DestroyCaravan(this.caravanRecord.Value as CaravanRecord);
		}

		#endregion
	}
}
