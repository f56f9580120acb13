/*
 * Renders one trade-good row of the marker info dialog. UpdateData applies the rarity sprite the
 * dialog chose, and when a UIShowTooltip sits on the same object, it also passes the localized
 * rarity as the tooltip's RARITY parameter. Rows without a tooltip just show the sprite.
 */
using Caravan.UI.Tooltip;
using UnityEngine;
using Caravan.Encounter;
using Caravan.ItemSystem;

namespace Caravan.UI.Dialogs {
	[AddComponentMenu("Caravan/UI/Dialogs/MarkerInfo Supply and Demand Item")]
	public class UIMarkerSupplyDemandItem	: CachedMonoBehaviour {
        [SerializeField] private UISprite image;
        [SerializeField] private TradingGoodType type = TradingGoodType.Water;
        
        #region Public Methods

		public void UpdateData(SerializedSprite sprite, TradingGoodRarity rarity) {
            image.ApplySerializedSprite(sprite);
            UIShowTooltip tt = GetComponent<UIShowTooltip>();
			if (tt)  {
                tt.SetParameter("RARITY", MarkerSettings.GetLocalizedRarity(rarity));
			}
        }
        #endregion
    }
}
