/*
 * Writes the configured object value into the quest record under the parameter's hash, on state
 * enter and, with everyFrame, on each update.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Parameter/Set Object")]
    public class SetObject : AbstractQuestParameterAction
    {
        [SerializeField]
        [HideInInspector]
        private ObjectParameter value;

        protected override void PerformAction(QuestRecord questRecord)
        {
            questRecord.SetObject(this.parameter.hash, this.value);
        }
    }
}
