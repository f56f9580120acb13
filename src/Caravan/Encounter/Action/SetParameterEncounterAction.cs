/*
 * Generic base for actions that write one serialized value into an encounter when a single chosen
 * event fires. Each zone callback compares its own event with the configured one and, on a match,
 * calls the subclass's SetParameter, which decides how the value is written.
 */
using UnityEngine;

namespace Caravan.Encounter.Action
{
	public abstract class SetParameterEncounterAction<T> : AbstractEncounterAction
	{
		[SerializeField]
		protected EncounterEvent @event;
		
		[SerializeField]
		protected string parameterName = null;
		
		[SerializeField]
		protected T parameterValue = default(T);
		
		protected abstract void SetParameter(AbstractEncounter encounter);
		
		public override void OnDeadZoneStart(AbstractEncounter encounter)
		{
			if (@event == EncounterEvent.DeadZoneStart)
			{
				SetParameter(encounter);
			}
		}
		
		public override void OnEncounterReached(AbstractEncounter encounter)
		{
			if (@event == EncounterEvent.EncounterReached)
			{
				SetParameter(encounter);
			}
		}
		
		public override void OnEncounterLeft(AbstractEncounter encounter)
		{
			if (@event == EncounterEvent.EncounterLeft)
			{
				SetParameter(encounter);
			}
		}
		
		/// <summary>
		/// OnResting is not overridden, so choosing a resting event never sets the parameter.
		/// </summary>
		public override void OnDeadZoneEnd(AbstractEncounter encounter)
		{
			if (@event == EncounterEvent.DeadZoneEnd)
			{
				SetParameter(encounter);
			}
		}
	}
}
