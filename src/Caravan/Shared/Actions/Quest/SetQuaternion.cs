/*
 * Writes the configured quaternion value into the quest record under the parameter's hash, on
 * state enter and, with everyFrame, on each update.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Parameter/Set Quaternion")]
    public class SetQuaternion : AbstractQuestParameterAction
    {
        [HideInInspector, SerializeField]
        private QuaternionParameter value;

        protected override void PerformAction(QuestRecord questRecord)
        {
            questRecord.SetQuaternion(this.parameter.hash, this.value);
        }
    }
}
