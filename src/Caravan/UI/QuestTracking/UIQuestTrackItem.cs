/*
 * Lists the running sub quests of one quest under its localized name, as a nested table of pooled
 * sub quest items. UpdateData rebuilds that list and hands onRepositon to the inner table, so the
 * owner can follow the item's size changes.
 */
using Caravan.QuestSystem;
using elbeRo;
using elbeRo.Extensions;
using UnityEngine;

namespace Caravan.UI.QuestTracking
{
    [AddComponentMenu("Caravan/UI/QuestTrackItem")]
    public class UIQuestTrackItem : CachedMonoBehaviour
    {
        /// <summary>
        /// Given to the inner table on every rebuild; the tracker uses it to relayout its own
        /// table.
        /// </summary>
        public UITable.OnReposition onRepositon;
        [SerializeField]
        [VerifyNotNull]
        private UILabel nameLabel;
        [SerializeField]
        [VerifyNotNull]
        private UITable table;
        [VerifyNotNull]
        [SerializeField]
        private GameObject subQuestItem;

        public QuestRecord QuestRecord { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            NGUITools.SetActive(subQuestItem, false);
        }
        public void UpdateData(QuestRecord questRecord)
        {
            nameLabel.text = questRecord.GetLocalizedName();
            UpdateSubQuestItemList(questRecord);
        }

        private void UpdateSubQuestItemList(QuestRecord questRecord)
        {
            // Old items are cleared first, so a null record leaves an empty list.
            table.ClearItems<UISubQuestTrackItem>();
            if(questRecord)
            {
                // Only states that exist, have a quest log and are still running are listed.
                var stateRecords = questRecord.FindSubQuestStateRecords(stateRecord =>
                {
                    var state = questRecord.GetSubQuestState(stateRecord);
                    return state && state.HasQuestLog && stateRecord.status == SubQuestStateStatus.Running;
                });
                // Sorted by ascending Priority: a state with priority 1 is listed above one with
                // 2.
                stateRecords.Sort((SubQuestStateRecord a, SubQuestStateRecord b) =>
                {
                    var subQuestA = questRecord.GetSubQuestState(a);
                    var subQuestB = questRecord.GetSubQuestState(b);
                    return subQuestA.Priority.CompareTo(subQuestB.Priority);
                });
                for (int i = 0, n = stateRecords.Count; i < n; ++i)
                {
                    var stateRecord = stateRecords[i];

                    var go = GameObjectPool.Instantiate(this.subQuestItem, table.transform);
                    NGUITools.SetActive(go, true);
                    var item = go.GetComponent<UISubQuestTrackItem>();
                    item.UpdateData(questRecord, stateRecord);
                }

            }
            // Assigned after the items are created, so the reposition that follows reports to the
            // owner.
            table.onReposition = this.onRepositon;
            table.Reposition();
        }

        private void OnReturnedToPool()
        {
            // Clears the sub items so a reused instance starts empty.
            table.ClearItems<UISubQuestTrackItem>();
            QuestRecord = null;
        }
    }
}
