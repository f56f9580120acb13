namespace Caravan
{
	/// <summary>
	/// A player taking part in the game, with the record that holds everything it owns.
	/// </summary>
	public interface IPlayer
	{
		/// <summary>
		/// The saved state of the player.
		/// </summary>
		PlayerRecord Record { get; }
	}
}
