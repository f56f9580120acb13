namespace Caravan
{
	/// <summary>
	/// Whether a caravan is exhausted or rested.
	/// </summary>
	public enum CaravanState
	{
		Rested,
		Exhausted
	}
}
