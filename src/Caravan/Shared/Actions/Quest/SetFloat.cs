/*
 * Writes the configured float value into the quest record under the parameter's hash, on state
 * enter and, with everyFrame, on each update.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Parameter/Set Float")]
    public class SetFloat : AbstractQuestParameterAction
    {
        [HideInInspector, SerializeField]
        private FloatParameter value;

        protected override void PerformAction(QuestRecord questRecord)
        {
            questRecord.SetFloat(this.parameter.hash, this.value);
        }
    }
}
