namespace Caravan.Duel
{
	/// <summary>
	/// The kind of a duel: a combat fought with the battle stats or a barter fought with the barter stats.
	/// </summary>
	public enum DuelType
	{
		Combat,
		Barter
	}
}
