using System;
using System.Runtime.Serialization;

namespace Caravan.ItemSystem
{
	/// <summary>
	/// The base class for all item extension records. Extension records serve as wrappers around item extension data in a runtime record object.
	/// </summary>
	[Serializable, DataContract()]
	public class ItemExtensionRecord : elbeRo.Serialization.SerializedUnique
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Caravan.ItemSystem.ItemExtensionRecord"/> class.
		/// </summary>
		/// <param name="itemRecord">Item record.</param>
		public ItemExtensionRecord(ItemRecord itemRecord)
		{
		}
	}
}
