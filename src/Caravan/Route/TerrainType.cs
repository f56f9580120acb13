/*
 * Three terrain kinds as distinct bits that can be combined.
 */
using System;

namespace Caravan.Route
{
	[Flags]
	public enum TerrainType
	{
		Desert = 1 << 0,
		Grassland = 1 << 1,
        Mountains = 1 << 2,
	}
}
