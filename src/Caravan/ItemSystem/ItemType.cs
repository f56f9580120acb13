/*
 * Six item categories, each a separate bit, so values can combine.
 */
using System;

namespace Caravan.ItemSystem
{
	[Flags]
	public enum ItemType
	{
		TradingGood = 1 << 0,
		Artifact = 1 << 1,
		Consumable = 1 << 2,
		Auxiliary = 1 << 3,
		PackAnimal = 1 << 4,
		Hero = 1 << 5
	}
}
