using elbeRo;

using UnityEngine;

using Caravan.Agent;
using Caravan.Encounter;

namespace Caravan.ItemSystem.Extensions
{
	/// <summary>
	/// The base class for all item extensions. This class is intended to allow quick and easy customization of items at runtime.
	/// All logic performed on items via extension uses the Decorator Pattern in the OOP sense.
	/// </summary>
	[AddComponentMenu("")]
	public class ItemExtension : ScriptableObject
	{
		/// <summary>
		/// Serialized but hidden in the inspector; this class sets it nowhere.
		/// </summary>
		[SerializeField, HideInInspector]
		private Item item;

		/// <summary>
		/// Gets the item that contains this extension.
		/// </summary>
		/// <value>The item.</value>
		public Item Item { get { return item; } }

		protected virtual void OnEnable()
		{
			// Runs on every enable to keep extension assets out of the hierarchy; overrides must
			// call base.
			hideFlags = HideFlags.HideInHierarchy;
		}

		/// <summary>
		/// Builds a record that represents this extension at runtime. Used for serialization.
		/// A return value of null means that no record will be created for this extension.
		/// </summary>
		/// <returns>The record.</returns>
		public virtual ItemExtensionRecord CreateRecord(ItemRecord record)
		{
			return null;
		}
	}
}
