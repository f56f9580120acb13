/*
 * Writes the configured Vector2 value into the quest record under the parameter's hash, on state
 * enter and, with everyFrame, on each update.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Parameter/Set Vector2")]
    public class SetVector2 : AbstractQuestParameterAction
    {
        [HideInInspector, SerializeField]
        private Vector2Parameter value;

        protected override void PerformAction(QuestRecord questRecord)
        {
            questRecord.SetVector2(this.parameter.hash, this.value);
        }
    }
}
