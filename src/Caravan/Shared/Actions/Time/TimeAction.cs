/*
 * A base with no members of its own; it combines SerializedAction with the dialog, encounter and
 * quest action interfaces for the time actions derived from it.
 */
using Caravan.DialogSystem;
using Caravan.Encounter;
using Caravan.QuestSystem;
using elbeRo.Statemachine;
using UnityEngine;

namespace Caravan.Shared.Actions.Time
{
    [AddComponentMenu("")]
    public class TimeAction : SerializedAction, IDialogAction, IEncounterStatemachineAction, IQuestAction
    {
    }
}
