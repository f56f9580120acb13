using System;
using System.Runtime.Serialization;

using UnityEngine;

namespace Caravan.ItemSystem
{
	/// <summary>
	/// A slot that holds one item, e.g. the artifact a hero has equipped.
	/// </summary>
	[Serializable, DataContract()]
	public class ItemSlotRecord
	{
		[SerializeField, DataMember()]
		private ItemRecord itemRecord;

		/// <summary>
		/// Gets or sets the item in the slot; null if the slot is empty.
		/// </summary>
		[IgnoreDataMember]
		public ItemRecord ItemRecord
		{
			get { return itemRecord; }
			set { itemRecord = value; }
		}

		[IgnoreDataMember]
		public bool IsEmpty
		{
			get { return itemRecord == null; }
		}
	}
}
