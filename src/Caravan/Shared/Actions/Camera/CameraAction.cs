/*
 * Empty base for the camera actions, giving them the dialog, encounter and quest action
 * interfaces.
 */
using elbeRo.Statemachine;
using Caravan.DialogSystem;
using Caravan.Encounter;
using Caravan.QuestSystem;
using UnityEngine;

namespace Caravan.Shared.Actions.Camera
{
	[AddComponentMenu("")]
	public class CameraAction : SerializedAction, IDialogAction, IEncounterStatemachineAction, IQuestAction
	{
	}
}
