/*
 * Empty base for the audio actions, giving them the dialog, encounter and quest action interfaces.
 */
using elbeRo.Statemachine;
using Caravan.DialogSystem;
using Caravan.Encounter;
using Caravan.QuestSystem;
using UnityEngine;

namespace Caravan.Shared.Actions.Audio
{
	[AddComponentMenu("")]
	public class AudioAction : SerializedAction, IDialogAction, IEncounterStatemachineAction, IQuestAction
	{
	}
}
