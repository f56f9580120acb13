/*
 * On state enter, loads or creates the record of the resolved quest and marks the quest succeeded
 * through the record's runtime. Without a quest it does nothing.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Succeed Quest")]
    public class SucceedQuest : QuestAction
    {
        public override void OnStateEnter()
        {
            base.OnStateEnter();

            if (this.Quest)
            {
                QuestRecord record = QuestUtility.CreateOrLoadRecord(this.Quest);

                record.GetRuntime().SucceedQuest();
            }
        }
    }
}
