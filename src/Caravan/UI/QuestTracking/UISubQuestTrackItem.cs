/*
 * Shows one sub quest line of a quest. It finds the state in the quest's state machine by the
 * record's unique hash and styles the text by the record's status.
 */
using Caravan.QuestSystem;
using elbeRo;
using UnityEngine;

namespace Caravan.UI.QuestTracking
{
    [AddComponentMenu("Caravan/UI/SubQuestTrackItem")]
    public class UISubQuestTrackItem : CachedMonoBehaviour
    {
        [SerializeField]
        [VerifyNotNull]
        private UILabel label;
        [SerializeField]
        private Color succeededColor = Color.green;
        [SerializeField]
        private Color runningColor = Color.white;

        public QuestRecord QuestRecord { get; private set; }

        public SubQuestStateRecord SubQuestStateRecord { get; private set; }
        /// <summary>
        /// Stores both records, then finds the state whose short description is shown.
        /// </summary>
        public void UpdateData(QuestRecord questRecord, SubQuestStateRecord subQuestStateRecord)
        {
            this.QuestRecord = questRecord;
            this.SubQuestStateRecord = subQuestStateRecord;
            var quest = this.QuestRecord.GetQuest();
            var runtime = quest.Runtime;
            SubQuestState currentState = runtime ? runtime.State as SubQuestState : null;
            SubQuestState state = quest.QuestStateMachine.FindState(subQuestStateRecord.subQuestStateUniqueHash) as SubQuestState;

            switch (subQuestStateRecord.status)
            {
                // Running states get plain text in runningColor.
                case SubQuestStateStatus.Running:
                    label.color = runningColor;
                    label.text = Localizer.Get(state.ShortDescription);
                    break;
                case SubQuestStateStatus.Succeeded:
                    label.color = succeededColor;
                    // Succeeded states use succeededColor, with NGUI's [s] strikethrough markup
                    // placed before the text.
                    label.text = "[s]"+Localizer.Get(state.ShortDescription) + "[-]";
                    break;
                // Other statuses leave the label as it was.
                default:
                    break;
            }
        }
        private void OnReturnedToPool()
        {
            // Drops the records so a pooled instance holds no references.
            QuestRecord = null;
            SubQuestStateRecord = null;
        }
    }
}
