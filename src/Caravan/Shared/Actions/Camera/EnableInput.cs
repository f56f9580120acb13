/*
 * Turns camera input on or off when its state is entered.
 */
using Caravan.Rendering;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Camera
{
	[AddComponentMenu("Camera/Enable Input")]
	public class EnableInput : CameraAction
	{
		#region Parameters

		[SerializeField]
		private bool enableInput = true;

		#endregion

		#region Overrides CameraAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			// Only the UseInput bit is set or cleared, so other camera flags such as Restrict keep
			// their values.
			if (this.enableInput)
				CameraController.Instance.Flag |= CameraStateFlag.UseInput;
			else
				CameraController.Instance.Flag &= ~CameraStateFlag.UseInput;
		}

		#endregion
	}
}
