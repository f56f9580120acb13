/*
 * Writes the camera controller's own GameObject into a parameter when the state is entered, so
 * later actions can reach the camera through it.
 */
using Caravan.Attributes;
using Caravan.Rendering;
using Caravan.Shared.Actions.Camera;
using elbeRo.Statemachine;
using System;
using UnityEngine;

namespace Caravan.Shared.Actions.Camera
{
	[AddComponentMenu("Camera/Get GameObject")]
	public class GetGameObject : FocusAction
	{
		#region Parameters

		/// <summary>
		/// Must be a parameter reference, because the value is written back to it.
		/// </summary>
		[SerializeField]
		[Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
		private GameObjectParameter result = default(GameObjectParameter);

		#endregion

		#region Overrides FocusAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();
			this.result.Value = CameraController.Instance.cachedGameObject;
		}

		#endregion
	}
}
