/*
 * Base for quest actions; it decides which quest asset the action works on.
 */
using Caravan.DialogSystem;
using Caravan.Encounter;
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Quest
{
    [AddComponentMenu("")]
    public class QuestAction : SerializedAction, IDialogAction, IEncounterStatemachineAction, IQuestAction
    {
        [SerializeField]
        private bool self = false;

        [SerializeField, Parameter(AllowedType = ParameterAttribute.Type.All, ClassType = typeof(QuestAsset))]
        protected ObjectParameter quest;

        public QuestAsset Quest
        {
            get
            {
                // With self set, the quest is the controller of the quest state machine that holds
                // this action. Otherwise it is the quest parameter's value, and the as-cast gives
                // null for anything that is not a QuestAsset, which callers test.
                return this.self ? (this.Parent.ParentStatemachine as QuestStatemachine).Controller as QuestAsset : this.quest.Value as QuestAsset;
            }
        }
    }
}
