using System;
using System.Runtime.Serialization;

using UnityEngine;

namespace Caravan.ItemSystem
{
	/// <summary>
	/// The attributes of one item: its count and whether it is a quest item. Items carry default attributes, which an
	/// inventory entry may override.
	/// </summary>
	[Serializable, DataContract()]
	public class ItemAttributes
	{
		[SerializeField, DataMember()]
		public int count = 1;

		[SerializeField, DataMember()]
		public bool questItem;

		public ItemAttributes()
		{
		}

		/// <summary>
		/// Creates a copy of the attributes.
		/// </summary>
		public ItemAttributes(ItemAttributes attributes)
		{
			count = attributes.count;
			questItem = attributes.questItem;
		}
	}
}
