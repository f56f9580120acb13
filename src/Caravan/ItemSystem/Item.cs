using Caravan.Agent;
using Caravan.Encounter;
using Caravan.ItemSystem.Extensions;

using elbeRo;
using elbeRo.Database;

using System.Collections.Generic;

using UnityEngine;

namespace Caravan.ItemSystem
{
	/// <summary>
	/// An item asset: its localized texts, image, type, base price and default attributes, and the extensions
	/// (trading good, waterskin, artifact, consumable, agent) that give it its behaviour.
	/// Runtime items are <see cref="ItemRecord"/>s made with <see cref="CreateItemRecord"/>.
	/// </summary>
	public class Item : IdAsset
	{
		[SerializeField]
		private string itemName;

		[SerializeField]
		private string description;

		[SerializeField]
		private string additionalInfo;

		[SerializeField]
		private SerializedSprite image;

		[SerializeField]
		private ItemType itemType = ItemType.TradingGood;

		[SerializeField]
		private float price;

		[SerializeField]
		private ItemAttributes attributes = new ItemAttributes();

		[SerializeField, VerifyContiguous()]
		private List<ItemExtension> extensions = new List<ItemExtension>();

		/// <summary>
		/// Gets the localization id of the item's name.
		/// </summary>
		public string Name { get { return itemName; } }

		/// <summary>
		/// Gets the localization id of the item's description.
		/// </summary>
		public string Description { get { return description; } }

		/// <summary>
		/// Gets the localization id of further information on the item.
		/// </summary>
		public string AdditionalInfo { get { return additionalInfo; } }

		public SerializedSprite Image { get { return image; } }

		public ItemType ItemType { get { return itemType; } }

		/// <summary>
		/// Gets the base price of one count of the item.
		/// </summary>
		public float Price { get { return price; } }

		/// <summary>
		/// Gets the attributes a new record of this item gets.
		/// </summary>
		public ItemAttributes Attributes { get { return attributes; } }

		public List<ItemExtension> Extensions { get { return extensions; } }

		/// <summary>
		/// Gets the first extension of type T, or null.
		/// </summary>
		public T GetExtension<T>() where T : ItemExtension
		{
			for (int i = 0, n = extensions.Count; i < n; i++)
			{
				T extension = extensions[i] as T;
				if (extension)
				{
					return extension;
				}
			}
			return null;
		}

		/// <summary>
		/// Creates a runtime record of this item (a <see cref="WaterskinItemRecord"/> for a waterskin).
		/// </summary>
		/// <param name="ownerRecord">The agent that owns the item.</param>
		/// <param name="ownerCaravanRecord">The caravan that owns the item.</param>
		/// <param name="markerRecord">The marker the item comes from.</param>
		/// <param name="overrideAttributes">Attributes used instead of the item's own ones.</param>
		public ItemRecord CreateItemRecord(AgentRecord ownerRecord = null, CaravanRecord ownerCaravanRecord = null, MarkerRecord markerRecord = null, ItemAttributes overrideAttributes = null)
		{
			if (GetExtension<Waterskin>())
			{
				return new WaterskinItemRecord(this, ownerRecord, ownerCaravanRecord, markerRecord, overrideAttributes);
			}

			return new ItemRecord(this, ownerRecord, ownerCaravanRecord, markerRecord, overrideAttributes);
		}
	}
}
