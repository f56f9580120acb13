using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using UnityEngine;

using Caravan.ItemSystem;

namespace Caravan
{
	/// <summary>
	/// A list of item records (an inventory, a shopping cart, a filtered view) that tells its listeners when items are added,
	/// removed or change their count.
	/// </summary>
	[Serializable, DataContract()]
	public class ItemArray
	{
		[SerializeField, DataMember()]
		protected List<ItemRecord> items = new List<ItemRecord>();

		/// <summary>
		/// An item was added to the array.
		/// </summary>
		[field: NonSerialized]
		public event Action<ItemArray, ItemRecord> ItemAdded;

		/// <summary>
		/// An item was removed from the array.
		/// </summary>
		[field: NonSerialized]
		public event Action<ItemArray, ItemRecord> ItemRemoved;

		/// <summary>
		/// The count (e.g. the water of a waterskin) of an item in the array changed.
		/// </summary>
		[field: NonSerialized]
		public event Action<ItemArray, ItemRecord> ItemCountChanged;

		public ItemArray()
		{
		}

		/// <summary>
		/// Creates an array over the given items.
		/// </summary>
		public ItemArray(List<ItemRecord> items)
		{
			this.items = items;
		}

		#region Properties

		public ItemRecord this[int index]
		{
			get { return items[index]; }
		}

		/// <summary>
		/// The number of item records.
		/// </summary>
		[IgnoreDataMember]
		public int Count
		{
			get { return items.Count; }
		}

		[IgnoreDataMember]
		public List<ItemRecord> Items
		{
			get { return items; }
		}

		[IgnoreDataMember]
		public bool IsEmpty
		{
			get { return items.Count == 0; }
		}

		#endregion

		#region Adding and Removing

		/// <summary>
		/// Adds the item, if it is not in the array yet.
		/// </summary>
		/// <param name="itemRecord">The item.</param>
		/// <param name="removeFromOwner">Take the item out of the inventory of the agent or caravan that owns it first.</param>
		/// <param name="notify">Whether the player is told about the new item.</param>
		/// <returns>False if the item was already in the array.</returns>
		public virtual bool AddItem(ItemRecord itemRecord, bool removeFromOwner = true, bool notify = false)
		{
			if (items.Contains(itemRecord))
			{
				return false;
			}

			if (removeFromOwner)
			{
				AbstractInventory ownerInventory = itemRecord.GetInventory();
				if (ownerInventory != null && ownerInventory != this)
				{
					ownerInventory.RemoveItem(itemRecord, notify);
				}
			}

			items.Add(itemRecord);
			OnItemAdded(itemRecord);

			return true;
		}

		/// <summary>
		/// Removes the item.
		/// </summary>
		/// <returns>False if the item was not in the array.</returns>
		public virtual bool RemoveItem(ItemRecord itemRecord, bool notify = false)
		{
			if (!items.Remove(itemRecord))
			{
				return false;
			}

			OnItemRemoved(itemRecord);

			return true;
		}

		public void RemoveItemAt(int index)
		{
			RemoveItem(items[index]);
		}

		/// <summary>
		/// Removes all items.
		/// </summary>
		public void Clear()
		{
			for (int i = items.Count - 1; i >= 0; i--)
			{
				RemoveItem(items[i]);
			}
		}

		public bool Contains(ItemRecord itemRecord)
		{
			return items.Contains(itemRecord);
		}

		#endregion

		#region Queries

		/// <summary>
		/// The number of item records; quest items are only counted if <paramref name="includeQuestItems"/> is set.
		/// </summary>
		public int GetItemCount(bool includeQuestItems = true)
		{
			int count = 0;
			for (int i = 0, n = items.Count; i < n; i++)
			{
				if (includeQuestItems || !items[i].QuestItem)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Adds the items of the given types to the list.
		/// </summary>
		public void GetItems(ref List<ItemRecord> itemRecords, ItemType itemType = (ItemType)(-1))
		{
			for (int i = 0, n = items.Count; i < n; i++)
			{
				if ((items[i].ItemType & itemType) == items[i].ItemType)
				{
					itemRecords.Add(items[i]);
				}
			}
		}

		/// <summary>
		/// The value of all items: the sum of their prices.
		/// </summary>
		public virtual int GetValue()
		{
			float value = 0f;
			for (int i = 0, n = items.Count; i < n; i++)
			{
				value += items[i].Price * items[i].Count;
			}
			return Mathf.RoundToInt(value);
		}

		#endregion

		#region Notifications

		/// <summary>
		/// Tells the listeners that the count of the item changed.
		/// </summary>
		public void NotifyItemChanged(ItemRecord itemRecord)
		{
			if (ItemCountChanged != null)
			{
				ItemCountChanged(this, itemRecord);
			}
		}

		protected void OnItemAdded(ItemRecord itemRecord)
		{
			if (ItemAdded != null)
			{
				ItemAdded(this, itemRecord);
			}
		}

		protected void OnItemRemoved(ItemRecord itemRecord)
		{
			if (ItemRemoved != null)
			{
				ItemRemoved(this, itemRecord);
			}
		}

		#endregion
	}
}
