/*
 * Makes the local player leave the current encounter and wander along the route manager's current
 * routes.
 */
using Caravan.Encounter;
using Caravan.GameTime;
using Caravan.Graphics;
using elbeRo.Statemachine;
using System.Linq;
using UnityEngine;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("Caravan/Continue Travel")]
	public class ContinueTravel : CaravanAction
	{
		#region Overrides CaravanAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();
			// The routes are copied into an array when the state is entered.
			LocalPlayer.Instance.LeaveEncounterAndWander(RouteManager.Instance.CurrentRoutes.ToArray());
		}

		#endregion
	}
}
