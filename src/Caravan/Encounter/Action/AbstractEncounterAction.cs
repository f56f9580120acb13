/*
 * Base for components that react to an encounter's lifecycle. Subclasses must handle the four
 * dead-zone and reached/left callbacks, while the awake, start and resting hooks do nothing unless
 * overridden.
 */
using UnityEngine;

namespace Caravan.Encounter.Action
{

	[AddComponentMenu("")]
	public abstract class AbstractEncounterAction : CachedMonoBehaviour
	{
		public virtual void OnAwake(AbstractEncounter encounter) {}
		public virtual void OnStart(AbstractEncounter encounter) {}
		public         abstract void OnDeadZoneStart (AbstractEncounter encounter);
		public         abstract void OnEncounterReached   (AbstractEncounter encounter);
		public         abstract void OnEncounterLeft(AbstractEncounter encounter);
		public         abstract void OnDeadZoneEnd(AbstractEncounter encounter);
		public virtual void OnResting(AbstractEncounter encounter, bool resting) {}
	}
}
