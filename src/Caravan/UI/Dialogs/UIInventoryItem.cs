/*
 * Draggable grid cell bound to a single ItemRecord that UIInventory fills through UpdateData. It
 * shows the item icon, a count on waterskins and, inside a shopping cart, a buy or sell marker.
 * Hovering opens the item tooltip priced against the current marker. A double-click is passed on
 * through OnItemDoubleClick. Dragging and dropping play sounds chosen by trading good type. When a
 * cell returns to the pool it loses its record and its listeners, so it must be filled again
 * before reuse.
 */
using Caravan.Encounter;
using Caravan.ItemSystem;
using Caravan.ItemSystem.Extensions;

using Caravan.UI.Tooltip;

using elbeRo;
using elbeRo.Serialization;
using elbeRo.UI.Localization;

using UnityEngine;

namespace Caravan.UI.Dialogs
{
    [AddComponentMenu("Caravan/UI/Dialogs/Inventory Item")]
    public class UIInventoryItem : UICaravanDragDropItem
    {
        #region Components

        [SerializeField]
        [HeaderAttribute("Item Data")]
        UILabel countLabel;

        [SerializeField]
        UISprite image;
        #endregion

        #region Sound

        [SerializeField]
        [VerifyNotNull]
        [HeaderAttribute("Sound")]
        AudioObject itemLuxaryDroppedAudio;

        [VerifyNotNull]
        [SerializeField]
        AudioObject itemRawsDroppedAudio;

        [SerializeField]
        [VerifyNotNull]
        AudioObject itemWeaponsDroppedAudio;

        [SerializeField]
        [VerifyNotNull]
        AudioObject itemFoodDroppedAudio;

        [VerifyNotNull]
        [SerializeField]
        AudioObject itemWaterDroppedAudio;

        [SerializeField]
        [VerifyNotNull]
        AudioObject itemSpicesDroppedAudio;

        [VerifyNotNull]
        [SerializeField]
        AudioObject itemDefaultDroppedAudio;

        [VerifyNotNull]
        [SerializeField]
        AudioObject itemDragAudio;
        #endregion

        // this marker is the one we are currently interacting in trade with
        MarkerRecord sellingMarker = null;

        #region Trading
        [VerifyNotNull]
        [HeaderAttribute("Trading")]
        [SerializeField]
        UISprite tradingSprite;

        [SerializeField]
        SerializedSprite sellingSprite;

        [SerializeField]
        SerializedSprite buyingSprite;


        #endregion

        bool isInsideShoppingCart = false;

        public event System.Action<UIInventoryItem> OnItemDoubleClick;

        #region Properties

        /// <summary>
        /// Gets the item record this dialog item refers to
        /// </summary>
        public ItemRecord Item { get; private set; }

        #endregion


        /// <summary>
        /// Hiding passes null; showing needs Item and its Item to be set.
        /// </summary>
        void OnTooltip(bool show)
        {
            if (show && !InputHelper.IsInputAvailable())
            {
                ItemSystem.Extensions.Agent agent = Item.Item.GetExtension<ItemSystem.Extensions.Agent>();

                UIItemTooltip.Show(Item, sellingMarker);
            }
            else
            {
                UIItemTooltip.Show(null);
            }
        }

        protected override void HandleDoubleClick()
        {
            // The base handling runs before listeners are notified.
            base.HandleDoubleClick();

            if (OnItemDoubleClick != null)
            {
                OnItemDoubleClick(this);
            }
        }
        #region UI Updates -> Tooltips, Item Data, Icon etc.
        /// <summary>
        /// Updates the visual representation of the item
        /// </summary>

        public void UpdateData(ItemRecord item, MarkerRecord sellingMarker = null, bool isInsideShoppingCart = false)
        {
            Item = item;
            this.sellingMarker = sellingMarker;
            this.isInsideShoppingCart = isInsideShoppingCart;

            // UI update
            NGUITools.SetActive(countLabel.cachedGameObject, (item as WaterskinItemRecord) != null);
            // The count label is visible only for WaterskinItemRecord; its text stays blank when
            // Count is zero or below.
            countLabel.text = item.Count > 0 ? item.Count.ToString() : string.Empty;
            image.ApplySerializedSprite(item.Item.Image, false, true);

            NGUITools.SetActive(tradingSprite.gameObject, isInsideShoppingCart);
            if (isInsideShoppingCart)
            {
                // Items owned by a merchant agent show the buying sprite; all others show the
                // selling sprite.
                tradingSprite.ApplySerializedSprite(item.OwnerAgent != null && item.OwnerAgent.IsMerchant ? buyingSprite : sellingSprite, true);
            }
        }

        #endregion

        #region Behaviour

        protected override void OnReturnedToPool()
        {
            sellingMarker = null;
            Item = null;

            // Removes the dialog's double-click handler so that a reused instance does not notify
            // the previous owner's listeners.
            OnItemDoubleClick = null;

            isInsideShoppingCart = false;

            base.OnReturnedToPool();
        }
        #endregion

        #region Overrides UICaravanDragDropItem

        protected override void OnDragDropStart()
        {
            // play sound
            if (itemDragAudio)
            {
                // The drag sound plays before the base start logic.
                AudioManager.Play(itemDragAudio); 
            }

            base.OnDragDropStart();

        }

        public override void PlayDropFx()
        {
			// Starts from the default sound and replaces it by trading good type; for example
			// Spices uses itemSpicesDroppedAudio. Artifacts share the weapons sound.
			AudioObject audioObj = itemDefaultDroppedAudio;

            if(Item && Item.Item && Item.ItemType == ItemType.TradingGood)
            {
                switch(Item.Item.GetExtension<ItemSystem.Extensions.TradingGood>().Type)
                {
					case ItemSystem.TradingGoodType.FoodAndCommodities:
						audioObj = itemFoodDroppedAudio;
                        break;
					case ItemSystem.TradingGoodType.Luxury:
						audioObj = itemLuxaryDroppedAudio;
                        break;
					case ItemSystem.TradingGoodType.RawMaterials:
						audioObj = itemRawsDroppedAudio;
                        break;
					case ItemSystem.TradingGoodType.Water:
						audioObj = itemWaterDroppedAudio;
                        break;
					case ItemSystem.TradingGoodType.WeaponsAndTools:
						audioObj = itemWeaponsDroppedAudio;
                        break;
					case ItemSystem.TradingGoodType.Spices:
						audioObj = itemSpicesDroppedAudio;
                        break;
                }
            }
			else if(Item && Item.ItemType == ItemType.Artifact)
			{
				audioObj = itemWeaponsDroppedAudio;
			}

			// When the chosen AudioObject is unset, the base drop effect plays instead.
			if(audioObj)
			{
				AudioManager.Play(audioObj);
			}
            else
            {
                base.PlayDropFx();
            }
        }
        #endregion
    }
}
