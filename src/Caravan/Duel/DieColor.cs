namespace Caravan.Duel
{
	/// <summary>
	/// The colour of a die: the duel category it counts for (offensive/aggressive, defensive/rational,
	/// guile/emotional), or a joker that the picker places in any category. The first three values are the
	/// category indices of a <see cref="DuelRound"/>.
	/// </summary>
	public enum DieColor
	{
		OffensiveOrAggressive = 0,
		DefensiveOrRational = 1,
		GuileOrEmotional = 2,
		Joker = 3
	}
}
