using System;
using UnityEngine;

using Caravan.Encounter;

namespace Caravan.ItemSystem.Extensions
{
    /// <summary>
    /// An item record that represents a waterskin. This differs from
    /// the regular trading good record because it contains a waterskin
    /// amount, which is data that is specific to this type of item.
    /// Primarily, this is the item record the player will contain in their inventory.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract()]
    public class WaterskinItemRecord : ItemRecord
    {
        /// <summary>
        /// Not serialized; rebuilt in OnDeserialized or lazily by the Waterskin getter.
        /// </summary>
        [NonSerialized]
        [System.Runtime.Serialization.IgnoreDataMember()]
	    private Waterskin cachedWaterskin;

		/// <summary>
		/// Initializes a new instance of the <see cref="Caravan.ItemSystem.Extensions.WaterskinItemRecord"/> class.
		/// </summary>
		/// <param name="item">The waterskin item.</param>
		/// <param name="markerRecord">An encounter marker.</param>
		/// <param name="overrideAttributes"><see cref="OverrideAttributes"/>.</param>
		public WaterskinItemRecord(Item item, Caravan.Agent.AgentRecord ownerRecord = null, CaravanRecord ownerCaravanRecord = null, MarkerRecord markerRecord = null, ItemAttributes overrideAttributes = null) : 
            base(item, ownerRecord, ownerCaravanRecord, markerRecord, overrideAttributes)
        {
            cachedWaterskin = item.GetExtension<Waterskin>();

            // Construction fails for any item without a Waterskin extension.
            if (!cachedWaterskin)
                throw new ArgumentException("item is not a waterskin.");
        }

        /// <summary>
        /// Gets the water amount this waterskin contains.
        /// </summary>
        /// <value>The water amount.</value>
        [System.Runtime.Serialization.IgnoreDataMember()]
        public int WaterAmount
        {
            get { return Count; }
            // Water is stored in the shared item count. Negative values clamp to 0; there is no
            // upper clamp, so amounts above MaxWaterAmount are kept.
            set { attributes.count = Mathf.Max(value, 0); }
        }

        [System.Runtime.Serialization.IgnoreDataMember()]
        public bool IsEmpty { get { return WaterAmount <= 0; } }

        [System.Runtime.Serialization.IgnoreDataMember()]
        public WaterskinState State
        {
            get
            {
                var max = Waterskin.MaxWaterAmount;
                // With max 5: 0 is Empty, 3 is Filled, and 5 or more is Full.
                return WaterAmount > 0 ? WaterAmount >= max ? WaterskinState.Full : WaterskinState.Filled : WaterskinState.Empty;
            }
        }

        [System.Runtime.Serialization.IgnoreDataMember()]
        public Waterskin Waterskin
        {
            get
            {
                // Always cache the waterskin for runtime performance.
                if (!cachedWaterskin)
                    cachedWaterskin = Item.GetExtension<Waterskin>();
                return cachedWaterskin;
            }
        }

        protected override void OnDeserialized()
        {
            base.OnDeserialized();
            // If Item is missing after loading, the cache stays null.
            cachedWaterskin = Item ? Item.GetExtension<Waterskin>() : null;
        }
    }
}
