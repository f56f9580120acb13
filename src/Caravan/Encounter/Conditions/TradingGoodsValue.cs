/*
 * Adds up the prices of trading-good items in the caravan inventory whose type lies wholly within
 * the mask, then compares the sum with a fixed value using the chosen comparer.
 */
using Caravan.ItemSystem;
using Caravan.ItemSystem.Extensions;
using elbeRo.Statemachine;
using System.Collections.Generic;
using UnityEngine;

namespace Caravan.Encounter.Conditions
{
	[AddComponentMenu("Caravan/Trading Goods Value")]
	public class TradingGoodsValue : CaravanCondition
	{
		[SerializeField]
		private int value = 0;
		
		[SerializeField]
		[EnumFlagMask]
		private TradingGoodType type = (TradingGoodType)(-1);
		
		[SerializeField]
		private Comparer comparer = Comparer.Greater;
		
		public override bool Validate(ConditionContext context = null)
		{
			// This local sum shadows the serialized threshold, which is read as this.value at the
			// end; a new list is also allocated on every call.
			int value = 0;
			List<ItemRecord> itemsByType = new List<ItemRecord>();
			LocalPlayer.Instance.Record.CaravanRecord.Inventory.GetItems(ref itemsByType, ItemType.TradingGood);
			
			for (int i = itemsByType.Count, j = 0; j < i; j++)
			{
				ItemRecord itemRecord = itemsByType[j];
				
				if (itemRecord.Item)
				{
					TradingGood tradingGood = itemRecord.Item.GetExtension<TradingGood>();
					
					// A good counts only if all of its type bits are in the mask; with the default
					// mask of -1, every good counts.
					if (tradingGood && (tradingGood.Type & type) == tradingGood.Type)
					{
						// Each price is rounded before it is added, so prices of 2.4 and 2.6
						// contribute 2 and 3, for a total of 5.
						value += Mathf.RoundToInt(itemRecord.Price);
					}
				}
			}
			
			return StatemachineUtils.CompareInt(value, this.value, comparer);
		}
	}
}
