/*
 * Copies the float stored in the quest record under the configured parameter's hash into the
 * result parameter, on state enter and, with everyFrame, each update.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Parameter/Get Float")]
    public class GetFloat : AbstractQuestParameterAction
    {
        [SerializeField, Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
        private FloatParameter result;

        protected override void PerformAction(QuestRecord questRecord)
        {
            this.result.Value = questRecord.GetFloat(this.parameter.hash);
        }
    }
}
