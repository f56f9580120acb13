using elbeRo.Statemachine;

namespace Caravan.Encounter
{
	/// <summary>
	/// The statemachine asset of an encounter. Its triggers (onDeadZoneStart, onEncounterReached, onEncounterLeft,
	/// onDeadZoneEnd, onRestingStart, onRestingEnd) are set by the encounter, its states run
	/// <see cref="IEncounterStatemachineAction"/>s.
	/// </summary>
	public class EncounterStatemachineController : StatemachineController
	{
	}
}
