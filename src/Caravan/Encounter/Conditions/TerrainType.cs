/*
 * Tests the terrain value stored in the context under "terrain" against a flag mask.
 */
using Caravan.Encounter.Conditions;
using UnityEngine;

namespace Caravan.Encounter.Conditions
{
	[AddComponentMenu("Route/Terrain Type")]
	public class TerrainType : MapElementCondition
	{
		[SerializeField]
		[EnumFlagMask]
		private global::Caravan.Route.TerrainType terrainType = global::Caravan.Route.TerrainType.Desert;

		[SerializeField]
		private bool equals = true;

		public override bool Validate(ConditionContext context = null)
		{
			if (context != null)
			{
				// This local shadows the serialized mask, which is reached as this.terrainType; a
				// missing key gives the enum's zero value.
				global::Caravan.Route.TerrainType terrainType = context.Get<global::Caravan.Route.TerrainType>("terrain");
				// Parsed as ((mask & terrain) == terrain) == equals. A terrain of 0 satisfies
				// (mask & 0) == 0 for any mask, so an absent entry passes whenever equals is true.
				return (this.terrainType & terrainType) == terrainType == equals;
			}

			return false;
		}
	}
}
