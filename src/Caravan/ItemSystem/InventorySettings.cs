/*
 * Serializable data for a starting inventory. It holds a list of entries, each with an item asset,
 * an optional marker and attributes. AbstractInventory.AddItems turns these entries into records
 * and skips null entries.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using elbeRo;

using Caravan.Encounter;

namespace Caravan.ItemSystem
{
    [Serializable]
	public class InventoryItem
	{
		[SerializeField, VerifyNotNull()]
		private Item item;

		[SerializeField]
		private MarkerSettings marker;

		[SerializeField]
		private ItemAttributes attributes;

		/// <summary>
		/// When false, the attributes field is ignored and the item's own attributes are used.
		/// </summary>
		[SerializeField]
		private bool overrideAttributes;

		public Item Item { get { return item; } }
		public ItemAttributes Attributes { get { return attributes; } }
		public MarkerSettings Marker { get { return marker; } }
		public bool OverrideAttributes { get { return overrideAttributes; } }
	}

	[Serializable]
	public class InventorySettings
	{
		[SerializeField, VerifyContiguous(), HideInInspector]
		private List<InventoryItem> itemArray;

		/// <summary>
		/// Capacity hint, 16 by default and clamped to be non-negative.
		/// </summary>
		[HideInInspector, SerializeField, Clamp(0, 2147483647)]
		private int size = 16;

		public List<InventoryItem> Items { get { return itemArray; } }
		public int Size { get { return size; } }
	}
}
