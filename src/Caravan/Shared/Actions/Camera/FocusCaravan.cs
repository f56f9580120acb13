/*
 * On entering its state, points the camera at the local player's caravan avatar, using the
 * inherited smooth and zoom settings.
 */
using Caravan.Agent;
using Caravan.Rendering;
using Caravan.Shared.Actions.Camera;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Camera
{
	[AddComponentMenu("Camera/Focus Caravan")]
	public class FocusCaravan : FocusAction
	{
		#region Overrides CameraAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			HeroRecord agent = LocalPlayer.Instance.Record.CaravanRecord.GetAvatar();
			// Skipped when the caravan has no avatar or the avatar has no agent object.
			if (agent && agent.Agent)
				CameraController.Instance.FocusObject(agent.Agent.cachedTransform, this.smooth, this.zoom);
		}

		#endregion
	}
}
