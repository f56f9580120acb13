/*
 * On state enter, resolves the agent record through AgentAction and passes it to the HUD
 * singleton's BannDjinn. When no record is found, nothing happens.
 */
using Caravan.UI;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.UI
{
    [AddComponentMenu("UI/Bann Djinn")]
    public class BannDjinn : AgentAction
    {
        [SerializeField]
        private bool highlight = true;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            var agentRecord = this.GetAgentRecord();

            if (agentRecord)
            {
                UIHUD.Instance.BannDjinn(agentRecord);
            }
        }
    }
}
