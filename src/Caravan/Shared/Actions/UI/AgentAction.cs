/*
 * Base for UI actions that work on an agent. GetAgentRecord returns either the record held in an
 * instance parameter or one chosen by AgentUtility from the target kind and the agent asset. When
 * self is set, the enclosing state machine is also passed to that choice.
 */
using Caravan.Agent;
using Caravan.DialogSystem;
using Caravan.Encounter;
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using elbeRo.Statemachine.Actions.UI;
using UnityEngine;

namespace Caravan.Shared.Actions.UI
{
    [AddComponentMenu("")]
    public class AgentAction : AbstractUIAction
    {
        [SerializeField]
        private bool useRecordInstance = false;

        [SerializeField, Parameter(AllowedType = ParameterAttribute.Type.All, ClassType = typeof(AgentSettings))]
        protected ObjectParameter agent;

        [SerializeField, Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
        protected InstanceParameter agentRecord;

        [SerializeField]
        private AgentTarget target = AgentTarget.DialogSpeaker;

        [SerializeField]
        private bool self = true;

        protected AgentRecord GetAgentRecord()
        {
            AgentRecord agentRecord;

            if (this.useRecordInstance)
            {
                // The as-cast gives null when the instance is not an AgentRecord, so callers check
                // the result.
                agentRecord = this.agentRecord.Value as AgentRecord;
            }
            else
            {
                agentRecord = AgentUtility.SelectTarget(this.target, this.self ? this.Parent.ParentStatemachine : null, this.agent.Value);
            }

            return agentRecord;
        }
    }
}
