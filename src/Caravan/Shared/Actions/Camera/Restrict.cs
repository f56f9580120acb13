/*
 * Turns the camera's Restrict flag on or off when its state is entered.
 */
using Caravan.Rendering;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Camera
{
	[AddComponentMenu("Camera/Restrict")]
	public class Restrict : CameraAction
	{
		#region Parameters

		[SerializeField]
		private bool restrict = true;

		#endregion

		#region Overrides CameraAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			// Only the Restrict bit changes; UseInput and any other flags are kept.
			if (this.restrict)
				CameraController.Instance.Flag |= CameraStateFlag.Restrict;
			else
				CameraController.Instance.Flag &= ~CameraStateFlag.Restrict;
		}

		#endregion
	}
}
