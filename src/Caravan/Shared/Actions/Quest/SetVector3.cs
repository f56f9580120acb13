/*
 * Writes the configured Vector3 value into the quest record under the parameter's hash, on state
 * enter and, with everyFrame, on each update.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Parameter/Set Vector3")]
    public class SetVector3 : AbstractQuestParameterAction
    {
        [SerializeField]
        [HideInInspector]
        private Vector3Parameter value;

        protected override void PerformAction(QuestRecord questRecord)
        {
            questRecord.SetVector3(this.parameter.hash, this.value);
        }
    }
}
