/*
 * A fixed price-multiplier table keyed by trading good type and rarity, built once by the static
 * constructor and read through GetPriceMultiplier. Every type has six rarities, from Abundance to
 * ExtremelyScarce, and Normal is always 1. Each type's row rises by a constant step, so steeper
 * types swing further in price.
 */
using Caravan.ItemSystem;

namespace Caravan
{
	public static class GoodsRarityTable
	{
		/// <summary>
		/// One row: a good type, a rarity and the factor for that pair.
		/// </summary>
		private struct Entry
		{
			public TradingGoodType type;

			public TradingGoodRarity rarity;

			public float multiplier;
		}

		/// <summary>
		/// 36 entries, six types by six rarities, in type-then-rarity order.
		/// </summary>
		private static System.Collections.Generic.List<Entry> table;

		/// <summary>
		/// Runs once before the first GetPriceMultiplier call, so table is never null when it is
		/// read.
		/// </summary>
		static GoodsRarityTable()
		{
			System.Collections.Generic.List<Entry> list = new System.Collections.Generic.List<Entry>();
			// Water steps by 0.2, from 0.6 up to 1.6.
			list.Add(new Entry
			{
				type = TradingGoodType.Water,
				rarity = TradingGoodRarity.Abundance,
				multiplier = 0.6f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.Water,
				rarity = TradingGoodRarity.Common,
				multiplier = 0.8f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.Water,
				rarity = TradingGoodRarity.Normal,
				multiplier = 1f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.Water,
				rarity = TradingGoodRarity.Uncommon,
				multiplier = 1.2f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.Water,
				rarity = TradingGoodRarity.Rare,
				multiplier = 1.4f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.Water,
				rarity = TradingGoodRarity.ExtremelyScarce,
				multiplier = 1.6f
			});
			// Food and commodities vary least, stepping by 0.1 from 0.8 to 1.3.
			list.Add(new Entry
			{
				type = TradingGoodType.FoodAndCommodities,
				rarity = TradingGoodRarity.Abundance,
				multiplier = 0.8f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.FoodAndCommodities,
				rarity = TradingGoodRarity.Common,
				multiplier = 0.9f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.FoodAndCommodities,
				rarity = TradingGoodRarity.Normal,
				multiplier = 1f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.FoodAndCommodities,
				rarity = TradingGoodRarity.Uncommon,
				multiplier = 1.1f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.FoodAndCommodities,
				rarity = TradingGoodRarity.Rare,
				multiplier = 1.2f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.FoodAndCommodities,
				rarity = TradingGoodRarity.ExtremelyScarce,
				multiplier = 1.3f
			});
			// Raw materials step by 0.15, from 0.7 to 1.45.
			list.Add(new Entry
			{
				type = TradingGoodType.RawMaterials,
				rarity = TradingGoodRarity.Abundance,
				multiplier = 0.7f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.RawMaterials,
				rarity = TradingGoodRarity.Common,
				multiplier = 0.85f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.RawMaterials,
				rarity = TradingGoodRarity.Normal,
				multiplier = 1f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.RawMaterials,
				rarity = TradingGoodRarity.Uncommon,
				multiplier = 1.15f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.RawMaterials,
				rarity = TradingGoodRarity.Rare,
				multiplier = 1.3f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.RawMaterials,
				rarity = TradingGoodRarity.ExtremelyScarce,
				multiplier = 1.45f
			});
			// Weapons and tools use the same row as water: 0.6 to 1.6 in steps of 0.2.
			list.Add(new Entry
			{
				type = TradingGoodType.WeaponsAndTools,
				rarity = TradingGoodRarity.Abundance,
				multiplier = 0.6f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.WeaponsAndTools,
				rarity = TradingGoodRarity.Common,
				multiplier = 0.8f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.WeaponsAndTools,
				rarity = TradingGoodRarity.Normal,
				multiplier = 1f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.WeaponsAndTools,
				rarity = TradingGoodRarity.Uncommon,
				multiplier = 1.2f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.WeaponsAndTools,
				rarity = TradingGoodRarity.Rare,
				multiplier = 1.4f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.WeaponsAndTools,
				rarity = TradingGoodRarity.ExtremelyScarce,
				multiplier = 1.6f
			});
			// Spices step by 0.25, from 0.5 to 1.75.
			list.Add(new Entry
			{
				type = TradingGoodType.Spices,
				rarity = TradingGoodRarity.Abundance,
				multiplier = 0.5f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.Spices,
				rarity = TradingGoodRarity.Common,
				multiplier = 0.75f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.Spices,
				rarity = TradingGoodRarity.Normal,
				multiplier = 1f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.Spices,
				rarity = TradingGoodRarity.Uncommon,
				multiplier = 1.25f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.Spices,
				rarity = TradingGoodRarity.Rare,
				multiplier = 1.5f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.Spices,
				rarity = TradingGoodRarity.ExtremelyScarce,
				multiplier = 1.75f
			});
			// Luxury swings most, stepping by 0.3 from 0.4 to 1.9.
			list.Add(new Entry
			{
				type = TradingGoodType.Luxury,
				rarity = TradingGoodRarity.Abundance,
				multiplier = 0.4f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.Luxury,
				rarity = TradingGoodRarity.Common,
				multiplier = 0.7f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.Luxury,
				rarity = TradingGoodRarity.Normal,
				multiplier = 1f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.Luxury,
				rarity = TradingGoodRarity.Uncommon,
				multiplier = 1.3f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.Luxury,
				rarity = TradingGoodRarity.Rare,
				multiplier = 1.6f
			});
			list.Add(new Entry
			{
				type = TradingGoodType.Luxury,
				rarity = TradingGoodRarity.ExtremelyScarce,
				multiplier = 1.9f
			});
			table = list;
		}

		/// <summary>
		/// Linear scan that returns the first row matching both keys. For example, Luxury with Rare
		/// gives 1.6, and Spices with Common gives 0.75.
		/// </summary>
		public static float GetPriceMultiplier(TradingGoodType type, TradingGoodRarity rarity)
		{
			int count = table.Count;
			for (int i = 0; i < count; i++)
			{
				Entry entry = table[i];
				if (entry.type == type && entry.rarity == rarity)
				{
					return entry.multiplier;
				}
			}
			// A type or rarity with no row, such as an enum value outside the table, gets a
			// neutral 1, the same as Normal.
			return 1f;
		}
	}
}
