namespace Caravan.Encounter
{
	/// <summary>
	/// Marks an action that can be added to the states of an encounter statemachine.
	/// </summary>
	public interface IEncounterStatemachineAction
	{
	}
}
