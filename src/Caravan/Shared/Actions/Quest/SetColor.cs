/*
 * Writes the configured color value into the quest record under the parameter's hash, on state
 * enter and, with everyFrame, on each update.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Parameter/Set Color")]
    public class SetColor : AbstractQuestParameterAction
    {
        [HideInInspector, SerializeField]
        private ColorParameter value;

        protected override void PerformAction(QuestRecord questRecord)
        {
            questRecord.SetColor(this.parameter.hash, this.value);
        }
    }
}
