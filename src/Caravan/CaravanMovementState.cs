namespace Caravan
{
	/// <summary>
	/// What a caravan is currently doing on the route.
	/// </summary>
	public enum CaravanMovementState
	{
		InEncounter,
		PrepareToWander,
		Wandering,
		PrepareToRest,
		Resting,
		QuickTravel,
		Stopped
	}
}
