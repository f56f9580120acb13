namespace Caravan
{
	/// <summary>
	/// Settings of the running game that are switched at runtime (cheats for testing).
	/// </summary>
	public static class RuntimeGameSettings
	{
		/// <summary>
		/// When set, the player's caravan is never overloaded.
		/// </summary>
		public static bool Godmode
		{
			get;
			set;
		}
	}
}
