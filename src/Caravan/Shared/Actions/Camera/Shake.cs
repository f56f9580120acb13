/*
 * Shakes the camera with a per-axis intensity for a set time when the state is entered.
 */
using Caravan.Rendering;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Camera
{
	[AddComponentMenu("Camera/Shake")]
	public class Shake : CameraAction
	{
		#region Fields

		[SerializeField]
		private float time = 1.0f;
		[SerializeField]
		private Vector3Parameter intensity = new Vector3(1.0f, 1.0f, 0.0f);

		#endregion

		#region Overrides CameraAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();
			// The default intensity of (1, 1, 0) shakes along x and y only.
			CameraController.Instance.Shake(this.intensity, this.time);
		}

		#endregion
	}
}
