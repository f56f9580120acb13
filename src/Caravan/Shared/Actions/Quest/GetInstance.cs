/*
 * Copies the instance stored in the quest record under the configured parameter's hash into the
 * result parameter, on enter and, with everyFrame, each update.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Parameter/Get Instance")]
    public class GetInstance : AbstractQuestParameterAction
    {
        [SerializeField]
        private InstanceParameter result;

        protected override void PerformAction(QuestRecord questRecord)
        {
            this.result.Value = questRecord.GetInstance(this.parameter.hash);
        }
    }
}
