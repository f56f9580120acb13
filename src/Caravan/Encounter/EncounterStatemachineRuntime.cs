using elbeRo.Statemachine;

namespace Caravan.Encounter
{
	/// <summary>
	/// Runs the statemachine of a spawned encounter: the copy of the controller it works on becomes the encounter's
	/// <see cref="AbstractEncounter.StatemachineControllerInstance"/>, so the encounter's arguments, triggers and
	/// parameter actions reach it.
	/// </summary>
	public class EncounterStatemachineRuntime : StatemachineRuntime
	{
		private AbstractEncounter encounter;

		public EncounterStatemachineRuntime(EncounterStatemachineController controller, AbstractEncounter encounter) : base(controller)
		{
			this.encounter = encounter;
			encounter.StatemachineControllerInstance = Controller as EncounterStatemachineController;
		}

		public override void Dispose()
		{
			if (encounter && encounter.StatemachineControllerInstance == Controller)
			{
				encounter.StatemachineControllerInstance = null;
			}
			encounter = null;

			base.Dispose();
		}
	}
}
