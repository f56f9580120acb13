using Caravan.Agent;
using Caravan.Encounter;
using Caravan.ItemSystem.Extensions;

using elbeRo.Database;
using elbeRo.Serialization;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using UnityEngine;

namespace Caravan.ItemSystem
{
	/// <summary>
	/// The runtime record of an item: the item asset it was made from, its attributes (count), its price, the marker it comes from,
	/// the agent or caravan that owns it and the records of its extensions.
	/// </summary>
	[Serializable, DataContract()]
	public class ItemRecord : SerializedUnique
	{
		[SerializeField, DataMember()]
		private AssetRef<Item> itemRef;

		[SerializeField, DataMember()]
		protected ItemAttributes attributes;

		[SerializeField, DataMember()]
		private float price;

		[SerializeField, DataMember()]
		private EncounterRef markerRecord = new EncounterRef();

		[SerializeField, DataMember()]
		private AgentRef ownerAgent = new AgentRef();

		[SerializeField, DataMember()]
		private CaravanRef ownerCaravan = new CaravanRef();

		[SerializeField, DataMember()]
		private List<ItemExtensionRecord> extensionRecords = new List<ItemExtensionRecord>();

		/// <summary>
		/// Initializes a new instance of the <see cref="Caravan.ItemSystem.ItemRecord"/> class.
		/// </summary>
		/// <param name="item">The item asset.</param>
		/// <param name="ownerRecord">The agent that owns the item.</param>
		/// <param name="ownerCaravanRecord">The caravan that owns the item.</param>
		/// <param name="markerRecord">The marker the item comes from.</param>
		/// <param name="overrideAttributes">Attributes used instead of the item's own ones.</param>
		public ItemRecord(Item item, AgentRecord ownerRecord, CaravanRecord ownerCaravanRecord, MarkerRecord markerRecord, ItemAttributes overrideAttributes)
		{
			itemRef = new AssetRef<Item>(item);
			attributes = new ItemAttributes(overrideAttributes ?? item.Attributes);
			price = item.Price;
			this.markerRecord.Record = markerRecord;
			ownerAgent.Record = ownerRecord;
			ownerCaravan.Record = ownerCaravanRecord;

			List<ItemExtension> extensions = item.Extensions;
			for (int i = 0, n = extensions.Count; i < n; i++)
			{
				ItemExtensionRecord extensionRecord = extensions[i] ? extensions[i].CreateRecord(this) : null;
				if (extensionRecord != null)
				{
					extensionRecords.Add(extensionRecord);
				}
			}
		}

		#region Properties

		/// <summary>
		/// The item asset this record was made from.
		/// </summary>
		[IgnoreDataMember]
		public Item Item
		{
			get { return itemRef.Asset; }
		}

		[IgnoreDataMember]
		public ItemType ItemType
		{
			get { return Item.ItemType; }
		}

		/// <summary>
		/// The count of the item (for a waterskin: the water it holds).
		/// </summary>
		[IgnoreDataMember]
		public int Count
		{
			get { return attributes.count; }
		}

		[IgnoreDataMember]
		public bool QuestItem
		{
			get { return attributes.questItem; }
		}

		/// <summary>
		/// Quest items cannot be sold.
		/// </summary>
		[IgnoreDataMember]
		public bool CanBeSold
		{
			get { return !QuestItem; }
		}

		/// <summary>
		/// Quest items cannot be destroyed (or consumed).
		/// </summary>
		[IgnoreDataMember]
		public bool CanBeDestroyed
		{
			get { return !QuestItem; }
		}

		/// <summary>
		/// The price per count the owner paid for the item.
		/// </summary>
		[IgnoreDataMember]
		public float Price
		{
			get { return price; }
			set { price = value; }
		}

		/// <summary>
		/// The marker the item comes from.
		/// </summary>
		[IgnoreDataMember]
		public MarkerRecord MarkerRecord
		{
			get { return markerRecord.Record as MarkerRecord; }
			set { markerRecord.Record = value; }
		}

		[IgnoreDataMember]
		public AgentRecord OwnerAgent
		{
			get { return ownerAgent.Record; }
			set { ownerAgent.Record = value; }
		}

		[IgnoreDataMember]
		public CaravanRecord OwnerCaravan
		{
			get { return ownerCaravan.Record; }
			set { ownerCaravan.Record = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// The price the item sells for at the marker: its base price, times the price multiplier of the rarity of its trading good
		/// type at the marker, times the count.
		/// </summary>
		public float GetSellingPrice(MarkerRecord marker, int count = 1)
		{
			Item item = Item;
			float multiplier = 1f;

			TradingGood tradingGood = item.GetExtension<TradingGood>();
			if (tradingGood && marker)
			{
				multiplier = GoodsRarityTable.GetPriceMultiplier(tradingGood.Type, marker.GetTradingGoodRarity(tradingGood.Type));
			}

			return item.Price * multiplier * count;
		}

		/// <summary>
		/// Adds to the count, up to the maximum.
		/// </summary>
		/// <returns>What did not fit.</returns>
		public int TryAddCount(int amount, int maxCount)
		{
			int added = Mathf.Clamp(maxCount - attributes.count, 0, amount);
			attributes.count += added;
			return amount - added;
		}

		/// <summary>
		/// Removes from the count, down to zero.
		/// </summary>
		/// <returns>What could not be removed.</returns>
		public int TryRemoveCount(int amount)
		{
			int removed = Mathf.Clamp(attributes.count, 0, amount);
			attributes.count -= removed;
			return amount - removed;
		}

		/// <summary>
		/// The first extension record of type T, or null.
		/// </summary>
		public T GetExtensionRecord<T>() where T : ItemExtensionRecord
		{
			for (int i = 0, n = extensionRecords.Count; i < n; i++)
			{
				T extensionRecord = extensionRecords[i] as T;
				if (extensionRecord != null)
				{
					return extensionRecord;
				}
			}
			return null;
		}

		/// <summary>
		/// The inventory the item is in: the one of its owner caravan, else the one of its owner agent.
		/// </summary>
		public AbstractInventory GetInventory()
		{
			CaravanRecord caravan = OwnerCaravan;
			if (caravan)
			{
				return caravan.Inventory;
			}

			AgentRecord agent = OwnerAgent;
			if (agent)
			{
				return agent.Inventory;
			}

			return null;
		}

		/// <summary>
		/// Takes the item out of the inventory of its owner.
		/// </summary>
		/// <returns>False if the owner's inventory does not hold the item.</returns>
		public bool RemoveFromOwnerInventory()
		{
			AbstractInventory inventory = GetInventory();
			if (inventory == null)
			{
				return true;
			}

			return inventory.RemoveItem(this);
		}

		/// <summary>
		/// Destroys the item: it is taken out of its owner's inventory and belongs to no one.
		/// </summary>
		public void Destroy()
		{
			RemoveFromOwnerInventory();

			OwnerAgent = null;
			OwnerCaravan = null;
		}

		#endregion

		#region Serialization

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			OnDeserialized();
		}

		/// <summary>
		/// Called after the record was read from a save.
		/// </summary>
		protected virtual void OnDeserialized()
		{
		}

		#endregion
	}
}
