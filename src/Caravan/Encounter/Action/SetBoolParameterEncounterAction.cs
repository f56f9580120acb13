/*
 * On the configured event, writes the serialized bool into the encounter's state-machine
 * controller under the configured name.
 */
using UnityEngine;

namespace Caravan.Encounter.Action
{
	[AddComponentMenu("SetBoolParameter")]
	public class SetBoolParameterEncounterAction : SetParameterEncounterAction<bool>
	{
		protected override void SetParameter(AbstractEncounter encounter)
		{
			encounter.StatemachineControllerInstance.SetBool(parameterName, parameterValue);
		}
	}
}
