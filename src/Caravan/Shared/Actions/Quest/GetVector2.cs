/*
 * Copies the Vector2 stored in the quest record under the configured parameter's hash into the
 * result parameter, on state enter and, with everyFrame, on each update.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Parameter/Get Vector2")]
    public class GetVector2 : AbstractQuestParameterAction
    {
        [SerializeField, Parameter(AllowedType = ParameterAttribute.Type.ParameterReference)]
        private Vector2Parameter result;

        protected override void PerformAction(QuestRecord questRecord)
        {
            this.result.Value = questRecord.GetVector2(this.parameter.hash);
        }
    }
}
