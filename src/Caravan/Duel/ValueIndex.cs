namespace Caravan.Duel
{
	/// <summary>
	/// The indices of the three categories in the values and stats of <see cref="DuelRound.DuelValues"/>.
	/// </summary>
	public enum ValueIndex
	{
		Value1 = 0,
		Value2 = 1,
		Value3 = 2
	}
}
