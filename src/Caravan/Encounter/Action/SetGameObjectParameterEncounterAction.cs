/*
 * On the configured event, stores the serialized GameObject as an object parameter in the
 * encounter's state-machine controller.
 */
using UnityEngine;

namespace Caravan.Encounter.Action
{
	[AddComponentMenu("SetGameObjectParameter")]
	public class SetGameObjectParameterEncounterAction : SetParameterEncounterAction<GameObject>
	{
		protected override void SetParameter(AbstractEncounter encounter)
		{
			encounter.StatemachineControllerInstance.SetObject(parameterName, parameterValue);
		}
	}
}
