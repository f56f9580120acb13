namespace Caravan
{
	/// <summary>
	/// The travel speed chosen for a caravan. Indexes the speed and water consumption multipliers of the <see cref="GameSettings"/>.
	/// </summary>
	public enum CaravanSpeed
	{
		Regular,
		Medium,
		High
	}
}
