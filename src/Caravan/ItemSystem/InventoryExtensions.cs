using System;
using System.Collections.Generic;

namespace Caravan.ItemSystem
{
	public static class InventoryExtensions
	{
		/// <summary>
		/// Filters all inventory items based on the given arguments. Only items matching the arguments
		/// will be returned.
		/// </summary>
		/// <returns>The items.</returns>
		/// <param name="itemArray">Item array.</param>
		/// <param name="itemType">Item type.</param>
		/// <param name="tradingGoodType">Trading good type.</param>
		/// <param name="questItems">If set to <c>true</c> quest items.</param>
		public static List<ItemRecord> FilterItems(this ItemArray itemArray, ItemType itemType = ItemType.TradingGood | ItemType.Artifact, int tradingGoodType = -1, bool questItems = false)
		{
			// Works on a copy, so removals never change the source array.
			var filteredItems = new List<ItemRecord>(itemArray.Items);

			int num = filteredItems.Count;
			// Walks backwards so removals do not shift entries still to be visited.
			while (--num >= 0)
			{
				ItemRecord itemRecord = filteredItems[num];
				// Quest items are dropped unless questItems is true.
				if (itemRecord.QuestItem && !questItems)
				{
					filteredItems.Remove(itemRecord);
				}

				// Same mask rules as GetFilteredItems: the whole item type must be in itemType,
				// and trading goods need their type in tradingGoodType, where -1 keeps all.
				if ((itemRecord.ItemType & itemType) == itemRecord.ItemType)
				{
					switch (itemRecord.ItemType)
					{
						case ItemType.TradingGood:
							Extensions.TradingGood tradingGood = itemRecord.Item.GetExtension<Extensions.TradingGood>();
							if (tradingGood != null)
							{
								if ((tradingGoodType & (int)tradingGood.Type) != (int)tradingGood.Type)
									filteredItems.Remove(itemRecord);
							}
							break;
					}
				}
				else
				{
					filteredItems.Remove(itemRecord);
				}
			}

			return filteredItems;
		}

		/// <summary>
		/// Returns the first item made from the given item asset, or null.
		/// </summary>
		public static ItemRecord GetItemOfAssetType(this ItemArray itemArray, Item itemAsset)
		{
			for (int i = 0, n = itemArray.Count; i < n; i++)
			{
				// Compares asset references and returns the first match in index order.
				if (itemArray[i].Item == itemAsset)
				{
					return itemArray[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns an item that is a trading good of the given type (a random one if <paramref name="random"/> is set, else the first), or null.
		/// </summary>
		public static ItemRecord GetTradingGood(this ItemArray itemArray, TradingGoodType goodType, bool random = true)
		{
			List<ItemRecord> tradingGoods = new List<ItemRecord>();
			for (int i = 0, n = itemArray.Count; i < n; i++)
			{
				Extensions.TradingGood tradingGood = itemArray[i].Item.GetExtension<Extensions.TradingGood>();
				if (tradingGood != null && tradingGood.Type == goodType)
				{
					tradingGoods.Add(itemArray[i]);
				}
			}

			if (tradingGoods.Count == 0)
			{
				return null;
			}

			// The int overload of Random.Range excludes the maximum, so every match can be picked.
			return random ? tradingGoods[UnityEngine.Random.Range(0, tradingGoods.Count)] : tradingGoods[0];
		}
	}
}
