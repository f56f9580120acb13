/*
 * Writes the instance held by the value parameter into the quest record under the parameter's
 * hash, on state enter and, with everyFrame, each update.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Parameter/Set Instance")]
    public class SetInstance : AbstractQuestParameterAction
    {
        [SerializeField]
        [HideInInspector]
        private InstanceParameter value;

        protected override void PerformAction(QuestRecord questRecord)
        {
            questRecord.SetInstance(this.parameter.hash, this.value.Value);
        }
    }
}
