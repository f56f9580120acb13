/*
 * Six trading good categories, each one bit from 1 to 32, combinable.
 */
using System;

namespace Caravan.ItemSystem
{
	[Flags]
	public enum TradingGoodType
	{
		Water = 1 << 0,
        FoodAndCommodities = 1 << 1,
        RawMaterials = 1 << 2,
        WeaponsAndTools = 1 << 3,
        Spices = 1 << 4,
        Luxury = 1 << 5
	}
}
