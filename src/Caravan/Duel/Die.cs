namespace Caravan.Duel
{
	/// <summary>
	/// A rolled die of a duel round: its colour and its number of points.
	/// </summary>
	public class Die
	{
		private DieColor color;

		private int value;

		public DieColor Color => color;

		public int Value => value;

		public Die(DieColor color, int value)
		{
			this.color = color;
			this.value = value;
		}
	}
}
