namespace Caravan.WorldMap
{
	/// <summary>
	/// NumVisits has a public setter, so any holder of the interface can overwrite it.
	/// </summary>
	public interface IMapElementBaseRecord 
	{
		/// <summary>
		/// This property represents the number of visits
		/// of the player.
		/// </summary>
		int NumVisits { set; get; }
	}
}
