/*
 * Writes the configured bool value into the quest record under the parameter's hash, on state
 * enter and, with everyFrame, on each update.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Parameter/Set Bool")]
    public class SetBool : AbstractQuestParameterAction
    {
        [SerializeField, HideInInspector]
        private BoolParameter value;

        protected override void PerformAction(QuestRecord questRecord)
        {
            questRecord.SetBool(this.parameter.hash, this.value);
        }
    }
}
