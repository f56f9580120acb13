/*
 * Points the camera at the resolved agent's object, with optional smoothing and a zoom from 0 to
 * 1.
 */
using Caravan.Agent;
using Caravan.Attributes;
using Caravan.Rendering;
using Caravan.Shared.Actions.Agent;
using Caravan.Shared.Actions.UI;
using elbeRo.Statemachine;
using System;
using UnityEngine;

namespace Caravan.Shared.Actions.Camera
{
	[AddComponentMenu("Camera/Focus Agent")]
	public class FocusAgent : AgentAction
	{
		#region Parameters

		[SerializeField]
		private bool smooth = true;
		[Range(0.0f, 1.0f)]
		[SerializeField]
		private float zoom = 0.5f;

		#endregion

		#region Overrides AgentAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			AgentRecord record = this.GetAgentRecord();
			// Both checks are needed, because the camera follows the cached transform of the agent
			// object, and a record can be present while its Agent is not.
			if (record && record.Agent)
				CameraController.Instance.FocusObject(record.Agent.cachedTransform, this.smooth, this.zoom);
		}

		#endregion
	}
}
