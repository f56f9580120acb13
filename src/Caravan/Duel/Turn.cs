namespace Caravan.Duel
{
	/// <summary>
	/// Whose turn it is to pick a die.
	/// </summary>
	public enum Turn
	{
		Player,
		Opponent
	}
}
