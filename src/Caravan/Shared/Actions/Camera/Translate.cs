/*
 * Moves the camera to a world position over a set time when the state is entered, using a Go tween
 * easing.
 */
using Caravan.Rendering;
using elbeRo;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Camera
{
	[AddComponentMenu("Camera/Translate")]
	public class Translate : CameraAction
	{
		#region Parameters

		[SerializeField]
		private float time = 1.0f;
		[SerializeField]
		private GoEaseType easeType = GoEaseType.QuadInOut;
		/// <summary>
		/// The default update type keeps the move running at its set speed even when time scale
		/// changes, for example during a pause.
		/// </summary>
		[SerializeField]
		private GoUpdateType updateType = GoUpdateType.TimeScaleIndependentUpdate;
		[SerializeField]
		private Vector3Parameter worldPosition = Vector3.zero;

		#endregion

		#region Overrides CameraAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();
			CameraController.Instance.Translate(this.worldPosition, this.time, this.easeType, this.updateType);
		}

		#endregion
	}
}
