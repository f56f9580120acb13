/*
 * On state enter, adds increaseBy (1 by default) to a sub-quest state value in the quest's record,
 * creating the record if needed. An unset quest or an empty state name makes it do nothing.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Increase SubQuestState Value")]
    public class IncreaseSubQuestStateValue : QuestAction
    {
        [SerializeField, HideInInspector]
        private string subQuestState = string.Empty;

        private int stateHash;

        [SerializeField]
        [HideInInspector]
        private IntParameter increaseBy = 1;

        protected override void OnEnable()
        {
            base.OnEnable();
            // The name is hashed once per enable, and the record is addressed by this hash, so
            // OnStateEnter relies on this step having run first.
            this.stateHash = elbeRo.Graphs.GraphUtilities.StringToHash(this.subQuestState);
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            if (this.Quest && !string.IsNullOrEmpty(this.subQuestState))
            {
                QuestRecord record = QuestUtility.CreateOrLoadRecord(this.Quest);

                if (record)
                {
                    record.IncreaseSubQuestStateValue(this.stateHash, this.increaseBy.Value);
                }
            }
        }
    }
}
