namespace Caravan.Encounter
{
	/// <summary>
	/// The moments of an encounter that its actions react to. Actions index their per-event
	/// settings by this value, so the order must stay as it is.
	/// </summary>
	public enum EncounterEvent
	{
		DeadZoneStart,
		EncounterReached,
		EncounterLeft,
		DeadZoneEnd,
		HeroResting,
		HeroStopResting,
	}
}
