using UnityEngine;

namespace Caravan.ItemSystem.Extensions
{
    /// <summary>
    /// An extension that is designed to add a functional TradingGood component to an item.
    /// </summary>
    [AddComponentMenu("Trading Good"), DisallowMultipleComponent(typeof(TradingGood))]
    public class TradingGood : ItemExtension
    {
        /// <summary>
        /// Protected so Waterskin can force the type to Water.
        /// </summary>
        [SerializeField]
        protected TradingGoodType type = TradingGoodType.Water;

        [SerializeField]
        private ItemQuality quality = ItemQuality.Average;

		/// <summary>
		/// Gets the trading good type.
		/// </summary>
		/// <value>The type.</value>
        public TradingGoodType Type { get { return type; } }
        
        /// <summary>
        /// One unit unless a subclass overrides it.
        /// </summary>
        public virtual int Count { get { return 1; } }

		/// <summary>
		/// Gets the localization identifier that corresponds to the enum trading good type. The trading good types are not
        /// the actual assets, but more of an abstract identifier because they could potentially be one and the same.
		/// </summary>
		/// <returns>The localization identifier.</returns>
		/// <param name="type">Type.</param>
		public static string GetTradingGoodTypeLocaId(TradingGoodType type)
        {
			// Returns localization keys, not display text. An unlisted type yields null, so
			// callers must handle null.
			switch (type)
			{
				case TradingGoodType.Water:
					return "ItemTooltip.TradingGoodType.Water";
				case TradingGoodType.FoodAndCommodities:
					return "ItemTooltip.TradingGoodType.FoodAndCommodities";
				case TradingGoodType.RawMaterials:
					return "ItemTooltip.TradingGoodType.RawMaterials";
				case TradingGoodType.WeaponsAndTools:
					return "ItemTooltip.TradingGoodType.WeaponsAndTools";
				case TradingGoodType.Spices:
					return "ItemTooltip.TradingGoodType.Spices";
				case TradingGoodType.Luxury:
					return "ItemTooltip.TradingGoodType.Luxury";
				default:
					return null;
			}
        }
    }
}
