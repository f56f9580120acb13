/*
 * Tests whether the route stored in the context under "route" has a quality inside the flag mask.
 */
using Caravan.Encounter.Conditions;
using Caravan.Route;
using UnityEngine;

namespace Caravan.Encounter.Conditions
{
	[AddComponentMenu("Route/Quality")]
	public class RouteQuality : MapElementCondition
	{
		[SerializeField]
		[EnumFlagMask]
		private global::Caravan.Route.RouteQuality quality = global::Caravan.Route.RouteQuality.Low;
		
		[SerializeField]
		private bool equals = true;

		public override bool Validate(ConditionContext context = null)
		{
			if (context != null)
			{
				RouteSettings route = context.Get<RouteSettings>("route");

				if (route)
				{
					// Parsed as ((mask & quality) == quality) == equals, so setting equals to
					// false inverts the result; a missing route gives false either way.
					return (quality & route.Quality) == route.Quality == equals;
				}
			}

			return false;
		}
	}
}
