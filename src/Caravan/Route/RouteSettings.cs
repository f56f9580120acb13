using Caravan.GameTime;
using Caravan.Utilities;
using Caravan.WorldMap;
using UnityEngine;

namespace Caravan.Route
{
	/// <summary>
	/// The asset of a route between two world map markers: the length of its track, its quality and terrain.
	/// </summary>
	public class RouteSettings : MapElementBase
	{
		[SerializeField]
		[Tooltip("The length of the route's track in meters.")]
		private float trackWidth = 1000f;

		[SerializeField]
		private RouteQuality quality = RouteQuality.Medium;

		[SerializeField]
		private TerrainType terrainType = TerrainType.Desert;

		public RouteQuality Quality
		{
			get { return quality; }
		}

		public TerrainType TerrainType
		{
			get { return terrainType; }
		}

		/// <summary>
		/// The length of the route's track in meters.
		/// </summary>
		public float GetTrackWidth()
		{
			return trackWidth;
		}

		/// <summary>
		/// The time a caravan needs to travel the route at the given speed (in km/h).
		/// </summary>
		public CaravanTime CalculateEstimatedTravelDuration(float speed)
		{
			return CaravanTime.FromRealtimeSeconds(GetTrackWidth() / speed.ConvertKMHToMPS());
		}

		/// <summary>
		/// The water the caravan drinks while it travels the route at its current speed and exhaustion.
		/// </summary>
		public float CalculateEstimatedWaterConsumption(CaravanRecord caravan)
		{
			CaravanTime duration = CalculateEstimatedTravelDuration(caravan.GetAverageSpeed(caravan.CaravanSpeed));
			return caravan.GetWaterConsumption(duration.TotalDays, caravan.Exhaustion);
		}
	}
}
