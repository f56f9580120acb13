using elbeRo.Database;
using System;
using System.Runtime.Serialization;

namespace Caravan.Route
{
	/// <summary>
	/// The route records of the world.
	/// </summary>
	[Serializable]
	[DataContract]
	public class RouteRuntimeDatabase : RuntimeDatabase<RouteRecord>
	{
		public RouteRuntimeDatabase() : base()
		{
		}

		/// <summary>
		/// Tries to get the record of the route with the given asset id.
		/// </summary>
		public bool TryGetByAssetId(string assetId, out RouteRecord record)
		{
			record = null;
			foreach (RouteRecord routeRecord in this)
			{
				if (routeRecord.Settings && routeRecord.Settings.Id == assetId)
				{
					record = routeRecord;
					return true;
				}
			}
			return false;
		}
	}
}
