/*
 * Copies the quaternion stored in the quest record under the configured parameter's hash into the
 * result parameter, on state enter and, with everyFrame, on each update.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Parameter/Get Quaternion")]
    public class GetQuaternion : AbstractQuestParameterAction
    {
        [SerializeField, Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
        private QuaternionParameter result;

        protected override void PerformAction(QuestRecord questRecord)
        {
            this.result.Value = questRecord.GetQuaternion(this.parameter.hash);
        }
    }
}
