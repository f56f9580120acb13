/*
 * Base for the focus actions that holds the smooth flag and the zoom from 0 to 1 they pass to the
 * camera controller.
 */
using Caravan.Rendering;
using elbeRo.Statemachine;
using System;
using UnityEngine;

namespace Caravan.Shared.Actions.Camera
{
	[AddComponentMenu("")]
	public class FocusAction : CameraAction
	{
		#region Parameters

		[SerializeField]
		protected bool smooth = true;
		[SerializeField]
		[Range(0.0f, 1.0f)]
		protected float zoom = 0.5f;

		#endregion
	}
}
