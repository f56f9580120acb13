/*
 * When its state is entered, this action takes the configured amount of health from the agent
 * record it resolves. It passes along whether to play a death animation, whether to show a message
 * above the agent, and the cause of death.
 */
using Caravan.Agent;
using Caravan.Shared.Actions.UI;
using elbeRo;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Agent
{
	[AddComponentMenu("Agent/Remove Health")]
	public class RemoveHealth : AgentAction
	{
		#region Parameters

		[SerializeField]
		private IntParameter healthAmount = default(IntParameter);
		[SerializeField]
		private CauseOfDeath causeOfDeath;
		[Tooltip("Should the amount of added health be shown above the agents?")]
		[SerializeField]
		private BoolParameter showMessage = false;
		[SerializeField]
		private BoolParameter playDeathAnimation = true;

		#endregion

		#region Overrides AgentAction

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			AgentRecord agent = this.GetAgentRecord();
			// If no agent record resolves, nothing happens.
			if (agent)
				agent.RemoveHealthPoints(healthAmount, playDeathAnimation, showMessage, causeOfDeath);
		}

		#endregion
	}
}
