/*
 * Fires a trigger, named by the parameter's hash, on the running quest asset instance rather than
 * in the record. When the record has no runtime, or the runtime has no asset instance, nothing
 * happens.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Parameter/Set Trigger")]
    public class SetTrigger : AbstractQuestParameterAction
    {
        protected override void PerformAction(QuestRecord questRecord)
        {
            QuestRuntime questRuntime = QuestUtility.GetQuestRuntime(questRecord);

            if (questRuntime != null)
            {
                QuestAsset asset = questRuntime.QuestAssetInstance;

                if (asset)
                {
                    asset.SetTrigger(this.parameter.hash);
                }
            }
        }
    }
}
