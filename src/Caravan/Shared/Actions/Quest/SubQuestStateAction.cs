/*
 * On state enter, sets a sub-quest state in the quest's record to value (1 by default), creating
 * the record if needed. An unset quest or an empty state name makes it do nothing.
 */
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("Quest/Set SubQuestState Value")]
    public class SubQuestStateAction : QuestAction
    {
        [SerializeField, HideInInspector]
        private string subQuestState = string.Empty;

        [SerializeField]
        [HideInInspector]
        private IntParameter value = 1;

        private int stateHash;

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
                    record.SetSubQuestStateValue(this.stateHash, this.value.Value);
                }
            }
        }
    }
}
