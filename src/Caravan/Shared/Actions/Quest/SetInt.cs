/*
 * Writes the configured int value into the quest record under the parameter's hash, on state enter
 * and, with everyFrame, on each update.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Parameter/Set Int")]
    public class SetInt : AbstractQuestParameterAction
    {
        [HideInInspector, SerializeField]
        private IntParameter value;

        protected override void PerformAction(QuestRecord questRecord)
        {
            questRecord.SetInt(this.parameter.hash, this.value);
        }
    }
}
