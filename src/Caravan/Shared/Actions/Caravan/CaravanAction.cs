/*
 * Empty base for the caravan actions, giving them the dialog, encounter and quest action
 * interfaces.
 */
using elbeRo.Statemachine;
using Caravan.DialogSystem;
using Caravan.Encounter;
using Caravan.QuestSystem;
using Caravan.Rendering;
using UnityEngine;

namespace Caravan.Shared.Actions.Caravan
{
	[AddComponentMenu("")]
	public class CaravanAction : SerializedAction, IDialogAction, IEncounterStatemachineAction, IQuestAction
	{
	}
}
