/*
 * Bundles an encounter's record, its state-machine runtime and its scene model in readonly fields
 * that the constructor sets once.
 */
using UnityEngine;

namespace Caravan.Encounter
{
	public class EncounterInstance
	{
		public readonly EncounterRecord record;
		public readonly EncounterStatemachineRuntime runtime;
		public readonly AbstractEncounter model;

		public EncounterInstance(EncounterRecord record, EncounterStatemachineRuntime runtime, AbstractEncounter model)
		{
			this.record = record;
			this.runtime = runtime;
			this.model = model;
		}
	}
}
