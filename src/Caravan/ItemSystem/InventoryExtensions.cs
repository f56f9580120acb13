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
			var filteredItems = new List<ItemRecord>(itemArray.Items);

			int num = filteredItems.Count;
			while (--num >= 0)
			{
				ItemRecord itemRecord = filteredItems[num];
				if (itemRecord.QuestItem && !questItems)
				{
					filteredItems.Remove(itemRecord);
				}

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
	}
}
