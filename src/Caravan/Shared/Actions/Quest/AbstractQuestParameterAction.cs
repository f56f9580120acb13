/*
 * Base for quest parameter actions. On state enter, if the parameter is set, it loads or creates
 * the quest's record and passes it to the subclass's PerformAction. With everyFrame set, each
 * later update repeats that call on the same stored record.
 */
using Caravan.DialogSystem;
using Caravan.Encounter;
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("")]
    public abstract class AbstractQuestParameterAction : QuestAction, IDialogAction, IEncounterStatemachineAction, IQuestAction
    {
        [SerializeField, HideInInspector]
        protected SerializedParameter parameter;

        [SerializeField]
        private bool everyFrame = false;

        private QuestRecord questRecord;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            if (this.parameter)
            {
                this.questRecord = QuestUtility.CreateOrLoadRecord(this.Quest);

                if (this.questRecord != null)
                {
                    this.PerformAction(this.questRecord);
                }
            }
        }

        public override void OnStateUpdated()
        {
            base.OnStateUpdated();

            // Uses the record stored by OnStateEnter, so per-update work starts only after a state
            // enter has found a record.
            if (this.everyFrame && this.questRecord != null)
            {
                this.PerformAction(this.questRecord);
            }
        }

        protected abstract void PerformAction(QuestRecord questRecord);
    }
}
