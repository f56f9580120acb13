namespace Caravan.Route
{
	public static class RouteUtility
	{
		/// <summary>
		/// Returns the player's record of the given route, or creates (and registers) it.
		/// </summary>
		public static RouteRecord CreateOrLoadRecord(RouteSettings settings)
		{
			if (!settings)
			{
				return null;
			}

			bool hasPlayer = LocalPlayer.Instance != null && LocalPlayer.Instance.Record != null;

			// get the existing record
			RouteRecord record;
			if (hasPlayer && LocalPlayer.Instance.Record.WorldRecord.Routes.TryGetByAssetId(settings.Id, out record))
			{
				return record;
			}

			// create it if not existing
			RouteRecord routeRecord = new RouteRecord(settings);

			// add to global player record
			if (hasPlayer)
			{
				LocalPlayer.Instance.Record.WorldRecord.Routes.Add(routeRecord);
			}

			return routeRecord;
		}
	}
}
