namespace Caravan.Duel
{
	/// <summary>
	/// The outcome of a finished duel: the duel, its winner and the sum of all round results
	/// (positive in favour of the player).
	/// </summary>
	public class DuelResult
	{
		private AbstractDuel duel;

		private Combatant winner;

		private int finalResult;

		public AbstractDuel Duel => duel;

		public Combatant Winner => winner;

		public int FinalResult => finalResult;

		public DuelResult(AbstractDuel duel, Combatant winner, int finalResult)
		{
			this.duel = duel;
			this.winner = winner;
			this.finalResult = finalResult;
		}
	}
}
