/*
 * Writes the configured string value into the quest record under the parameter's hash, on state
 * enter and, with everyFrame, on each update.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Parameter/Set String")]
    public class SetString : AbstractQuestParameterAction
    {
        [HideInInspector, SerializeField]
        private StringParameter value;

        protected override void PerformAction(QuestRecord questRecord)
        {
            questRecord.SetString(this.parameter.hash, this.value);
        }
    }
}
