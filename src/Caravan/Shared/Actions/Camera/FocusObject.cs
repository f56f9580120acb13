/*
 * Focuses the camera on a GameObject taken from a parameter, using the inherited smooth and zoom
 * settings.
 */
using Caravan.Rendering;
using Caravan.Shared.Actions.Camera;
using elbeRo.Statemachine;
using System;
using UnityEngine;

namespace Caravan.Shared.Actions.Camera
{
	[AddComponentMenu("Camera/Focus Object")]
	public class FocusObject : FocusAction
	{
		#region Parameters

		[SerializeField]
		private GameObjectParameter target = default(GameObjectParameter);

		#endregion

		#region Overrides FocusAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			// The type check guards the transform access, so an empty or non-GameObject target
			// leaves the camera untouched.
			if (this.target.Value && this.target.Value is GameObject)
				CameraController.Instance.FocusObject(this.target.Value.transform, this.smooth, this.zoom);
		}

		#endregion
	}
}
