/*
 * Gives the local player's caravan the configured amount of experience, 100 by default, when the
 * state is entered.
 */
using Caravan.Agent;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("Caravan/Add XP")]
	public class AddXP : CaravanAction
	{
		#region Fields

		[SerializeField]
		private IntParameter amount = 100;

		#endregion

		#region Overrides CaravanAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();
			LocalPlayer.Instance.Record.CaravanRecord.AddExperience(this.amount.Value);
		}

		#endregion
	}
}
