using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Caravan.Encounter.Conditions;
using Caravan.WorldMap;
using elbeRo.Graphs;
using elbeRo.Serialization;
using UnityEngine;

namespace Caravan.Route
{
	/// <summary>
	/// The saved state of a route: its settings and how often the player travelled it.
	/// </summary>
	[Serializable]
	[DataContract]
	public class RouteRecord : SerializedUnique, IMapElementBaseRecord
	{
		[DataMember]
		[SerializeField]
		private string routeSettingsId = IdAsset.InvalidId;

		[DataMember]
		[SerializeField]
		private int numVisits;

		[NonSerialized]
		[IgnoreDataMember]
		private RouteSettings settings;

		public RouteRecord(RouteSettings settings)
		{
			this.settings = settings;
			routeSettingsId = settings ? settings.Id : IdAsset.InvalidId;
		}

		/// <summary>
		/// The settings of the route, looked up by their id among the routes of the world map.
		/// </summary>
		[IgnoreDataMember]
		public RouteSettings Settings
		{
			get
			{
				if (settings == null && routeSettingsId != IdAsset.InvalidId && GameSettings.WorldMap)
				{
					List<ITransition> transitions = GameSettings.WorldMap.TransitionsRecursive;
					for (int i = 0, count = transitions.Count; i < count; i++)
					{
						WorldMapRoute route = transitions[i] as WorldMapRoute;
						if (route && route.Route && route.Route.Id == routeSettingsId)
						{
							settings = route.Route;
							break;
						}
					}
				}

				return settings;
			}
		}

		/// <summary>
		/// The number of times the player travelled the route.
		/// </summary>
		[IgnoreDataMember]
		public int NumVisits
		{
			get { return numVisits; }
			set { numVisits = value; }
		}

		/// <summary>
		/// Whether the conditions of the route hold for its quality and terrain.
		/// </summary>
		public bool Validate()
		{
			RouteSettings routeSettings = Settings;
			if (!routeSettings)
			{
				return false;
			}

			ConditionContext context = ObjectPoolManager.CreateObject<ConditionContext>();
			context["route"] = routeSettings;
			context["terrain"] = routeSettings.TerrainType;
			bool valid = routeSettings.Validate(context);
			ObjectPoolManager.ReturnObject(context);
			return valid;
		}
	}
}
