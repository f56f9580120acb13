namespace Caravan.Duel
{
	/// <summary>
	/// A side of a duel. <code>None</code> is the winner of a tied duel.
	/// </summary>
	public enum Combatant
	{
		None,
		Player,
		Opponent
	}
}
