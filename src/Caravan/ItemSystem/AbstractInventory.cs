/*
 * Item storage built on ItemArray that can take over other inventories, filter items by type bit
 * masks, fill from InventorySettings and total up waterskin water. The adding overloads funnel
 * into one another: an Item becomes a record, the record gets its marker, and then the ItemArray
 * AddItem stores it. Reset keeps quest items and then refills from settings.
 */
using Caravan.Agent;
using Caravan.Encounter;
using Caravan.ItemSystem.Extensions;

using elbeRo.Serialization;

using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using UnityEngine;

namespace Caravan.ItemSystem
{
	/// <summary>
	/// Base class for item arrays with item filters and auto add functions.
	/// </summary>
	[Serializable, DataContract()]
	public abstract class AbstractInventory : ItemArray
	{
		protected AbstractInventory(AbstractInventory inventory = null)
		{
			if (inventory != null)
				Join(inventory);
		}

		public void Join(AbstractInventory inventory, bool removeFromOwner = true)
		{
			if (removeFromOwner)
			{
				// Always takes index 0, so the loop only ends if AddItem takes the item out of the
				// source inventory.
				while (inventory.Count > 0)
				{
					AddItem(inventory[0], removeFromOwner);
				}
			}
			else
			{
				// The count is read once, so the source is copied as it was at the start.
				for (int i = inventory.Count, j=0; j < i; ++j)
				{
					AddItem(inventory[j], removeFromOwner);
				}
			}
		}

		public List<ItemRecord> GetFilteredItems(ItemType itemType = ItemType.TradingGood | ItemType.Artifact, int tradingGoodType = -1)
		{
			List<ItemRecord> filteredItems = new List<ItemRecord>();

			int count = Count;
			for (int i = 0; i < count; i++)
			{
				ItemRecord itemRecord = this[i];
				// An item passes only if all of its ItemType bits are in the mask. With the
				// default TradingGood|Artifact mask, an Artifact passes.
				if ((itemRecord.ItemType & itemType) == itemRecord.ItemType)
				{
					switch (itemRecord.ItemType)
					{
						case ItemType.TradingGood:
							TradingGood tradingGood = itemRecord.Item.GetExtension<TradingGood>();
							if (tradingGood != null)
							{
								// The same subset test applies to good types. The default of -1
								// has every bit set, so any type passes. A trading good without a
								// TradingGood extension is dropped.
								if ((tradingGoodType & (int)tradingGood.Type) == (int)tradingGood.Type)
									filteredItems.Add(itemRecord);
							}
							break;
						default:
							filteredItems.Add(itemRecord);
							break;
					}
				}
			}

			return filteredItems;
		}

		public void AddItems(InventorySettings inventorySettings, bool notify = false)
		{
			int numItems = inventorySettings.Items.Count;
			for (int i = 0; i < numItems; i++)
			{
				InventoryItem item = inventorySettings.Items[i];
				// Entries that are null or have no item asset are skipped. Override attributes are
				// passed only when the entry's flag is set.
				if (item != null && item.Item)
				{
					MarkerRecord markerRecord = null;
					if (item.Marker)
					{
						markerRecord = EncounterUtility.CreateOrLoadRecord(item.Marker) as MarkerRecord;
					}
					
					ItemRecord record = item.Item.CreateItemRecord(markerRecord: markerRecord, overrideAttributes: item.OverrideAttributes ? item.Attributes : null);
					// If the record could not be created, nothing is added for that entry.
					if (record)
						AddItem(record, markerRecord, notify);
				}
			}
		}

		public void AddItems(IList<ItemRecord> itemRecords, bool notify = false)
		{
			// The loop walks from the last record to the first, so records are added in reverse
			// list order. Falsy records are skipped.
			for (int i = itemRecords.Count - 1; i >= 0; i--)
			{
				ItemRecord itemRecord = itemRecords[i];
				if (itemRecord)
					AddItem(itemRecord, notify: notify);
			}
		}

		public void AddItems(ItemArray items, MarkerRecord marker, bool notify = false)
		{
			for (int i = 0, n = items.Count; i < n; i++)
			{
				AddItem(items[i], marker, notify);
			}
		}

		public virtual bool AddItem(ItemRecord itemRecord, MarkerRecord markerRecord, bool notify = false)
		{
			// The marker is set on the record before the add, even if the add then fails.
			itemRecord.MarkerRecord = markerRecord;
			return AddItem(itemRecord, notify: notify);
		}

		public virtual ItemRecord AddItem(Item item, MarkerRecord marker = null, bool notify = false)
		{
			// A null or destroyed Item asset throws. A failed record creation or add returns null.
			if (item)
			{
				var itemRecord = item.CreateItemRecord(markerRecord: marker);
				if (itemRecord && AddItem(itemRecord, marker, notify))
					return itemRecord;
			}
			else throw new NullReferenceException("item is null!");

			return null;
		}

		public void Reset(InventorySettings inventory)
		{
			// we do not want to remove quest items from inventory but other items.
			for (int i = Count - 1; i >= 0; i--)
			{
				// Walks backwards so that RemoveItemAt does not shift indices that are still to be
				// visited.
				if (!this[i].QuestItem)
					RemoveItemAt(i);
			}

			// reset inventory with inventory
			AddItems(inventory);
		}

		public bool RemoveItemOfAssetType(Item itemAsset, bool notify = false)
		{
			ItemRecord itemRecord = this.GetItemOfAssetType(itemAsset);
			if (itemRecord != null)
			{
				// Only the first record made from the asset is removed.
				return RemoveItem(itemRecord, notify);
			}
			return false;
		}

		public bool RemoveTradingGood(TradingGoodType goodType, bool random = true, bool notify = false)
		{
			// Picks at random among matching goods unless random is false.
			ItemRecord tradingGood = this.GetTradingGood(goodType, random);
			if (tradingGood != null)
			{
				return RemoveItem(tradingGood, notify);
			}
			return false;
		}

		public virtual void RemoveItems(ItemArray itemArray, bool notify = false)
		{
			for (int i = 0, n = itemArray.Count; i < n; i++)
			{
				RemoveItem(itemArray[i], notify);
			}
		}

		/// <summary>
		/// Gets the waterskin's water amount and water amount max.
		/// </summary>
		/// <param name="waterAmount">Water amount.</param>
		/// <param name="maxWaterAmount">Water amount max.</param>
		public void GetWaterAmount(out int waterAmount, out int maxWaterAmount)
		{
			waterAmount = 0;
			maxWaterAmount = 0;
			for (int i=0, n=Count; i<n; ++i)
			{
				WaterskinItemRecord waterskinItem = this[i] as WaterskinItemRecord;
				if (waterskinItem != null)
				{
					waterAmount += waterskinItem.WaterAmount;
					maxWaterAmount += waterskinItem.Waterskin.MaxWaterAmount;
				}
			}
		}

		/// <summary>
		/// Gets the number of waterskins.
		/// </summary>
		/// <returns>The number of waterskins.</returns>
		public int GetNumberOfWaterskins()
		{
			int numWaterskins = 0;
			for (int i=0, n=Count; i<n; ++i)
			{
				WaterskinItemRecord waterskinItem = this[i] as WaterskinItemRecord;
				if (waterskinItem != null)
				{
					numWaterskins++;
				}
			}
			return numWaterskins;
		}

		/// <summary>
		/// Refills any partially filled or empty waterskins to their maximum water amount.
		/// </summary>
		/// <returns>The water added.</returns>
		public int RefillWaterskins()
		{
			int waterAdded = 0;
			for (int i=0, n=Count; i<n; ++i)
			{
				WaterskinItemRecord waterskinRecord = this[i] as WaterskinItemRecord;
				if (waterskinRecord != null)
				{
					int maxWater = waterskinRecord.Waterskin.MaxWaterAmount;
					// Min keeps an overfilled skin from counting as negative water. With 2 of 5
					// water, 3 is added.
					waterAdded += maxWater - Mathf.Min(waterskinRecord.WaterAmount, maxWater);
					waterskinRecord.WaterAmount = maxWater;
					// Every waterskin is notified, including ones that were already full.
					NotifyItemChanged(waterskinRecord);
				}
			}
			return waterAdded;
		}

		/// <summary>
		/// Gets the waterskins in the inventory.
		/// </summary>
		/// <param name="waterskins">The reference to a list to be filled.</param>
		/// <param name="state">The waterskin state.</param>
		public void GetWaterskins(ref List<WaterskinItemRecord> waterskins, WaterskinState state = WaterskinState.All)
		{
			for (int i=0, n=Count; i<n; ++i)
			{
				WaterskinItemRecord waterskinItem = this[i] as WaterskinItemRecord;
				// The skin's state must lie within the state mask. The list is appended to and
				// never cleared.
				if (waterskinItem != null && (waterskinItem.State & state) == waterskinItem.State)
				{
					waterskins.Add(waterskinItem);
				}
			}
		}

		/// <summary>
		/// Returns the given amount of water unchanged; no waterskin is filled.
		/// </summary>
		/// <returns>The given amount of water.</returns>
		/// <param name="water">Water added.</param>
		public int AddWater(int water)
		{
			return water;
		}

		/// <summary>
		/// Returns the requested amount unchanged. No water is taken from any waterskin.
		/// </summary>
		public int TryRemoveWater(int water)
		{
			return water;
		}
	}
}
