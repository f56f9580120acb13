/*
 * Runs the trade screen between the player's caravan and a trader. It shows the player's items,
 * the trader's items and a shopping cart between them, along with both sides' credits and the
 * trader's local supply levels. The ShoppingCart given to Show holds the trader and the player,
 * and every refresh reads them through it. Drops and double-clicks move items into or out of the
 * cart and then rerun UpdateData, which rebuilds player, trader, cart and button state in that
 * order. Caravan inventory changes and game time cycles also trigger refreshes. Accept settles the
 * cart through Barter, while the barter button hides this window and opens UIBarter on the same
 * cart.
 */
using System;
using System.Collections.Generic;
using Caravan.Agent;
using Caravan.Duel;
using Caravan.Encounter;
using Caravan.Extensions;
using Caravan.GameTime;
using Caravan.ItemSystem;
using Caravan.UI.Dialogs.Duel;
using Caravan.Trading;
using elbeRo;
using elbeRo.Extensions;
using UnityEngine;

namespace Caravan.UI.Dialogs
{
    [AddComponentMenu("Caravan/UI/Dialogs/Trading Window")]
    public class UITradingWindow : AbstractDialog<UITradingWindow>
    {
        #region Inspector

        [Header("Buttons")]
        [SerializeField, VerifyNotNull]
        private GameObject backButton;
        [SerializeField, VerifyNotNull]
        private GameObject acceptButton;
        [SerializeField, VerifyNotNull]
        private GameObject barterButton;

        [Header("Item Prefab")]
        [SerializeField, VerifyNotNull]
        private GameObject itemPrefab;

        [Header("Trader Data")]
        [SerializeField, VerifyNotNull]
        private UISprite traderImage;
        [SerializeField, VerifyNotNull]
        private UILabel traderNameLabel;
        [SerializeField, VerifyNotNull]
        private UILabel traderRankLabel;
        [SerializeField, VerifyNotNull]
        private UILabel traderCreditsLabel;
        
        [Header("Shopping Cart Data")]
        [SerializeField, VerifyNotNull]
        private UILabel shoppingCartCreditsLabel;
        [SerializeField, VerifyNotNull]
        private UILabel shoppingCartHeadlineLabel;

        [Header("Inventories")]
        [SerializeField, VerifyNotNull]
        private UIInventory playerInventory;
        [SerializeField, VerifyNotNull]
        private UILabel playerCreditsLabel;
        [SerializeField, VerifyNotNull]
        private UIInventory traderInventory;
        [SerializeField, VerifyNotNull]
        private UIInventory shoppingCartInventory;

        [Header("Supply and Demand")]
        [SerializeField, VerifyNotNull]
        private UIMarkerSupplyDemandItem waterSupply;
        [SerializeField, VerifyNotNull]
        private UIMarkerSupplyDemandItem foodAndCommoditiesSupply;
        [SerializeField, VerifyNotNull]
        private UIMarkerSupplyDemandItem rawMaterialsSupply;
        [SerializeField, VerifyNotNull]
        private UIMarkerSupplyDemandItem weaponsAndToolsSupply;
        [SerializeField, VerifyNotNull]
        private UIMarkerSupplyDemandItem spicesSupply;
        [SerializeField, VerifyNotNull]
        private UIMarkerSupplyDemandItem luxurySupply;

        [SerializeField, VerifyNotNull]
        private SerializedSprite commonRarityImage;
        [SerializeField, VerifyNotNull]
        private SerializedSprite normalRarityImage;
        [SerializeField, VerifyNotNull]
        private SerializedSprite rareSupplyImage;

        #endregion
        
        /// <summary>
        /// Set by Show and read by every refresh and handler. CurrentPlayer and CurrentTrader come
        /// from it, so none of them work before Show has run.
        /// </summary>
        private ShoppingCart shoppingCart;

        /// <summary>
        /// True only while ShowInternal runs inside Show. Refreshes made while opening reset the
        /// inventory scroll positions; later refreshes keep them.
        /// </summary>
        private bool resetScrollPosition;

        #region Read-Only Properties

        private IPlayer CurrentPlayer
        {
            get { return shoppingCart.Player; }
        }

        private HeroRecord CurrentTrader
        {
            get { return shoppingCart.Trader; }
        }

        #endregion
        
        public ShoppingCart ShoppingCart
        {
            get { return shoppingCart; }
        }
        
        #region AbstractDialog<UITradingWindow>

        /// <summary>
        /// The inventory drop and double-click events are subscribed once here, unlike the button
        /// listeners, which Show detaches and reattaches on every call.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();

            // Setup item prefabs.
            if (itemPrefab)
            {
                NGUITools.SetActive(itemPrefab, false);
            }

            // Register to events from inventories
            playerInventory.OnItemDropped += HandlePlayerItemContainerItemDroppedEvent;
            traderInventory.OnItemDropped += HandleTraderItemContainerItemDroppedEvent;
            shoppingCartInventory.OnItemDropped += HandleShoppingCartItemContainerItemDroppedEvent;
            
            // Register to double click from inventories
            traderInventory.OnItemDoubleClicked += HandleTraderItemDoubleClickEvent;
            shoppingCartInventory.OnItemDoubleClicked += HandleShoppingCartItemDoubleClickEvent;
            playerInventory.OnItemDoubleClicked += HandlePlayerItemDoubleClickEvent;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Paired with OnDisable, so time cycle events reach this window only while the
            // component is enabled.
            Singleton<EventSystem>.Instance.AddListener<GameTimeCycleEvent>(HandleGameTimeCycleEvent);
        }

        private void OnDisable()
        {
            Singleton<EventSystem>.Instance.RemoveListener<GameTimeCycleEvent>(HandleGameTimeCycleEvent);
        }

        protected override void Update()
        {
            base.Update();

            // With DisableHotkeys set, this window opens the pause dialog itself when the Pause
            // button is pressed, provided that dialog reports IsHiding.
            if (DisableHotkeys
                && Input.GetButtonDown("Pause")
                && MonoBehaviourSingleton<UIPauseDialog>.Instance.IsHiding)
            {
                MonoBehaviourSingleton<UIPauseDialog>.Instance.Show();
            }
        }

        #endregion

        #region Public Functions

        public void Show(HeroRecord trader, IPlayer player, Action onHide = null, Action onCompleted = null)
        {
            // A null argument is only logged against this component; the cart is built from the
            // arguments either way.
            if (trader == null)
            {
                Debug.LogError("The trader is null", this);
            }
            
            if (player == null)
            {
                Debug.LogError("The player is null", this);
            }

            // A new cart is created for each call, so items from an earlier trade do not carry
            // over.
            Show(new ShoppingCart(trader, player), onHide, onCompleted);
            TravelLog.LogEvent("Trade Started");
        }

        /// <summary>
        /// Every button handler is removed before it is added, so repeated calls leave a single
        /// handler on each button.
        /// </summary>
        public void Show(ShoppingCart shoppingCart, Action onHide = null, Action onCompleted = null)
        {
            // Remove the listeners
            UIEventListener.Get(acceptButton).onClick -= HandleAcceptButtonClickEvent;
            // Add the listeners
            UIEventListener.Get(acceptButton).onClick += HandleAcceptButtonClickEvent;
            // Remove the listeners
            UIEventListener.Get(barterButton).onClick -= HandleBarterButtonClickEvent;
            // Add the listeners
            UIEventListener.Get(barterButton).onClick += HandleBarterButtonClickEvent;
            // Remove the listeners
            UIEventListener.Get(backButton).onClick -= HandleBackButtonClickEvent;
            // Add the listeners
            UIEventListener.Get(backButton).onClick += HandleBackButtonClickEvent;

            // Refreshes triggered from inside ShowInternal see true and reset scroll positions.
            resetScrollPosition = true;
            this.shoppingCart = shoppingCart;
            
            ShowInternal(onHide, onCompleted);

            // From here on, refreshes keep the user's scroll positions.
            resetScrollPosition = false;
        }

        public override bool Hide(Action onComplete = null)
        {
            // Undoes the caravan inventory subscriptions made by UpdatePlayerData, so a hidden
            // window no longer refreshes on item changes.
            CaravanRecord caravan = CurrentPlayer.Record.GetCaravan();
            caravan.Inventory.ItemAdded -= HandlePlayerItemAdded;
            caravan.Inventory.ItemRemoved -= HandlePlayerItemRemoved;

            // Remove the listeners
            UIEventListener.Get(barterButton).onClick -= HandleAcceptButtonClickEvent;
            // Remove the listeners
            UIEventListener.Get(barterButton).onClick -= HandleBarterButtonClickEvent;
            // Remove the listeners
            UIEventListener.Get(backButton).onClick -= HandleBackButtonClickEvent;

            return base.Hide(onComplete);
        }

        public override void UpdateData()
        {
            // Player and trader data are rebuilt before the cart and buttons, and all four read
            // the current shoppingCart.
            UpdatePlayerData();
            UpdateTraderData();
            UpdateShoppingCartData();
            UpdateButtons();
        }
        
        #endregion

        #region Private Functions

        #region Data Updating

        private void UpdatePlayerData()
        {
            CaravanRecord caravan = CurrentPlayer.Record.GetCaravan();
            HeroRecord avatar = caravan.GetAvatar();
            List<ItemRecord> inventoryItems = new List<ItemRecord>();
            // The list is filled with the caravan's items and then has the cart's items removed,
            // so those items appear only in the cart. The event subscriptions below are removed
            // before being added because this method runs on every refresh; that leaves one
            // subscription per event instead of one per refresh.
            caravan.Inventory.GetItems(ref inventoryItems);

            // Remove the listeners
            caravan.Inventory.ItemAdded -= HandlePlayerItemAdded;
            // Add the listeners
            caravan.Inventory.ItemAdded += HandlePlayerItemAdded;
            // Remove the listeners
            caravan.Inventory.ItemRemoved -= HandlePlayerItemRemoved;
            // Add the listeners
            caravan.Inventory.ItemRemoved += HandlePlayerItemRemoved;

            string cultureInfo = Localizer.Get("CultureInfo");
            // A positive cart value means credits go to the player and a negative one means the
            // player pays, matching the Receive and Pay headlines in UpdateShoppingCartData.
            int shoppingCartValue = shoppingCart.GetValue();
            // A non-zero value is shown in brackets after the current credits, formatted with the
            // localized culture. For example, a cart value of -250 shows the credits followed by
            // (-250).
            if (shoppingCartValue != 0)
            {
                // If value is not 0 then show formation.
                playerCreditsLabel.text = string.Format("{0} ({1}{2})",
                    LocalPlayer.Instance.Record.Credits.ToCredits(), shoppingCartValue > 0 ? "+" : "-",
                    Mathf.Abs(shoppingCartValue).IntToStringCulture(cultureInfo));
            }
            else
            {
                playerCreditsLabel.text = LocalPlayer.Instance.Record.Credits.ToCredits();
            }

            // Remove items from shopping cart.
            if (shoppingCart != null)
            {
                // Remove all items from list that's also added to trade.
                Except(ref inventoryItems, shoppingCart);
            }
            
            MerchantProfessionRecord merchantProfessionRecord = CurrentTrader.GetBehaviourRecord<MerchantProfessionRecord>();
            MarkerRecord marker = CurrentTrader.CurrentEncounterRecord as MarkerRecord ?? merchantProfessionRecord.HomeMarker;
            ItemArray items = new ItemArray(inventoryItems);
            // The used-slot callback adds the cart's buy count to the items still listed, so
            // purchases waiting in the cart count against the caravan's maximum slots. The
            // trader's current encounter is used as the marker when it is a MarkerRecord;
            // otherwise the merchant's home marker is used, and this lookup recurs throughout the
            // class.
            playerInventory.UpdateData(items, marker,
                () => { return items.GetItemCount() + shoppingCart.GetBuyItemCount(); },
                caravan.GetMaxInventorySlots, resetScrollPosition);
        }

        private void UpdateShoppingCartData()
        {
            // The label always shows the absolute value, and the headline is chosen by sign. For
            // example, -300 shows 300 under the Pay headline, 300 shows 300 under Receive, and 0
            // uses the plain value headline.
            int value = shoppingCart.GetValue();
            shoppingCartCreditsLabel.text = Mathf.Abs(value).ToCredits();
            shoppingCartHeadlineLabel.text = Localizer.Get(value < 0
                ? "TraderWindow.Headline.ShoppingCart.Pay"
                : (value > 0
                    ? "TraderWindow.Headline.ShoppingCart.Receive"
                    : "TraderWindow.Headline.ShoppingcartValue"));
            
            // Update shopping cart container
            HeroRecord avatar = CurrentPlayer.Record.GetCaravan().GetAvatar();
            MerchantProfessionRecord merchantProfessionRecord = CurrentTrader.GetBehaviourRecord<MerchantProfessionRecord>();
            MarkerRecord marker = CurrentTrader.CurrentEncounterRecord as MarkerRecord ?? merchantProfessionRecord.HomeMarker;
            // The cart view gets no slot callbacks, unlike the player's inventory.
            shoppingCartInventory.UpdateData(shoppingCart, marker, null, null, resetScrollPosition);
        }

        private void UpdateTraderData()
        {
            UpdateSupplyAndDemand();

            traderImage.ApplySerializedSprite(CurrentTrader.Settings.PortraitImage);
            traderNameLabel.text = CurrentTrader.GetLocalizedAgentName();
            traderRankLabel.text = CurrentTrader.Rank.ToString();

            string cultureInfo = Localizer.Get("CultureInfo");
            int shoppingCartValue = shoppingCart.GetValue();
            // The signs are the reverse of the player label: a cart value of 200 shows (+200) for
            // the player and (-200) for the trader.
            if (shoppingCartValue != 0)
            {
                // If value is not 0 then show formation.
                traderCreditsLabel.text = string.Format("{0} ({1}{2})",
                    CurrentTrader.Credits.ToCredits(), shoppingCartValue > 0 ? "-" : "+",
                    Mathf.Abs(shoppingCartValue).IntToStringCulture(cultureInfo));
            }
            else
            {
                traderCreditsLabel.text = CurrentTrader.Credits.ToCredits();
            }

            List<ItemRecord> items = new List<ItemRecord>();
            CurrentTrader.Inventory.GetItems(ref items);

            // Remove items from shopping cart.
            if (shoppingCart != null)
            {
                // Remove all items from list that's also added to trade.
                Except(ref items, shoppingCart);
            }

            MerchantProfessionRecord merchantProfessionRecord = CurrentTrader.GetBehaviourRecord<MerchantProfessionRecord>();
            MarkerRecord marker = CurrentTrader.CurrentEncounterRecord as MarkerRecord ?? merchantProfessionRecord.HomeMarker;
            // Like the player list, the trader list has the cart's items filtered out, but it gets
            // no slot callbacks.
            traderInventory.UpdateData(new ItemArray(items), marker, null, null, resetScrollPosition);
        }

        private void UpdateButtons()
        {
            MerchantProfession merchantProfession = CurrentTrader.Settings.GetBehaviour<MerchantProfession>();
            // Accept needs a non-empty cart. Barter also needs the trader's MerchantProfession to
            // allow bartering.
            acceptButton.GetComponent<UITradingWindowButton>().Enable = !shoppingCart.IsEmpty;
            barterButton.GetComponent<UITradingWindowButton>().Enable = !shoppingCart.IsEmpty && merchantProfession.CanBarter;
        }

        /// <summary>
        /// Removes from itemList, in place, every entry that filter contains. The pre-decrement
        /// makes the first index tested Count - 1. For example, with three items whose first and
        /// last are in filter, index 2 is removed, index 1 is kept and index 0 is removed.
        /// </summary>
        public void Except(ref List<ItemRecord> itemList, ItemArray filter)
        {
            // Apply filter to the item list. Start from highest index because removing an item 
            // will change the indices greater than removed index's value.
            for (int index = itemList.Count; --index >= 0; )
            {
                if (filter.Contains(itemList[index]))
                {
                    itemList.RemoveAt(index);
                }
            }
        }
        
        #endregion

        #region Eventhandling
        private void HandleGameTimeCycleEvent(GameTimeCycleEvent e)
        {
            // Only listen for game time cycle event if my gameobject is active.
            if (!isActiveAndEnabled)
            {
                return;
            }

            // Each time cycle reruns the full refresh while the window is shown.
            UpdateData();
        }

        private void HandleAcceptButtonClickEvent(GameObject button)
        {
            // Clicks are ignored once hiding has begun.
            if (IsHiding)
            {
                return;
            }
            
            // Any result other than BarterError.OK leaves the window open.
            if (Barter.AcceptShoppingCart(shoppingCart) == BarterError.OK)
            {
                Hide();
            }
        }

        private void HandleBarterButtonClickEvent(GameObject button)
        {
            if (IsHiding)
            {
                return;
            }
            
            // Only a trader who is short of credits triggers a confirmation. Yes opens the barter
            // screen, and No just closes the message box.
            TradeError tradeError = shoppingCart.CanAccept();
            switch (tradeError)
            {
                case TradeError.TraderNotEnoughCredits:
                    MonoBehaviourSingleton<UIMessageBox>.Instance.Show("MessageBox.Headline.TraderHasNotEnoughCredits",
                        "MessageBox.Text.TraderHasNotEnoughCreditsStartBarter", false, false, null, null,
                        new ButtonCallback("MessageBox.Button.Label.Yes", () =>
                        {
                            ShowBarter();
                        }),
                        new ButtonCallback("MessageBox.Button.Label.No"));
                    break;

                default:
                    // No trader credits errors, subsequent add barter support.
                    ShowBarter();
                    break;
            }
        }

        private void ShowBarter()
        {
            // The barter screen opens from the hide completion callback, so it appears after this
            // window has finished hiding, with the same cart and trader.
            Hide(() =>
            {
                MonoBehaviourSingleton<UIBarter>.Instance.Show(shoppingCart, null, CurrentTrader);
            });
        }

        private void HandleBackButtonClickEvent(GameObject button)
        {
            if (IsHiding)
            {
                return;
            }
            
            // The window is hidden without changing the cart here.
            TravelLog.LogEvent("Trade Canceled");
            Hide();
        }
        
        private void HandlePlayerItemContainerItemDroppedEvent(IDragDropContainer container,
            UICaravanDragDropItem item)
        {
            UIInventoryItem inventoryItem = item as UIInventoryItem;
            // The cast yields null for dropped items that are not inventory items, and Unity's
            // bool conversion on the object then skips them.
            if (inventoryItem && shoppingCart.Contains(inventoryItem.Item))
            {
                // Dropping a cart item back onto an inventory takes it out of the cart. The trader
                // handler below does the same.
                shoppingCart.RemoveItem(inventoryItem.Item);
            }

            // The full refresh runs whether or not the cart changed.
            UpdateData();
        }

        private void HandleTraderItemContainerItemDroppedEvent(IDragDropContainer container,
            UICaravanDragDropItem item)
        {
            UIInventoryItem inventoryItem = item as UIInventoryItem;
            if (inventoryItem && shoppingCart.Contains(inventoryItem.Item))
            {
                shoppingCart.RemoveItem(inventoryItem.Item);
            }

            UpdateData();
        }

        private void HandleShoppingCartItemContainerItemDroppedEvent(IDragDropContainer container,
            UICaravanDragDropItem item)
        {
            UIInventoryItem inventoryItem = item as UIInventoryItem;
            ItemRecord itemRecord = inventoryItem.Item;

            // Only sellable items not yet in the cart are added, so dropping the same item a
            // second time changes nothing.
            if (itemRecord.CanBeSold && !shoppingCart.Contains(itemRecord))
            {
                shoppingCart.AddItem(itemRecord);
            }

            UpdateData();
        }

        private void HandlePlayerItemDoubleClickEvent(UIInventory inventory, UIInventoryItem item)
        {
            if (item.Item.CanBeSold)
            {
                item.PlayDropFx();
                // A double-click acts as a drop onto the cart. The container is null because the
                // handler does not read it.
                HandleShoppingCartItemContainerItemDroppedEvent(null, item);
            }
        }

        private void HandleTraderItemDoubleClickEvent(UIInventory inventory, UIInventoryItem item)
        {
            if (item.Item.CanBeSold)
            {
                item.PlayDropFx();
                HandleShoppingCartItemContainerItemDroppedEvent(null, item);
            }
        }

        private void HandleShoppingCartItemDoubleClickEvent(UIInventory inventory, UIInventoryItem item)
        {
            item.PlayDropFx();
            // The trader drop handler only removes the item from the cart, so this works for items
            // from either side.
            HandleTraderItemContainerItemDroppedEvent(null, item);
        }

        private void HandlePlayerItemAdded(ItemArray itemArray, ItemRecord itemRecord)
        {
            // Only the cart and player views are rebuilt; the trader list and the buttons stay as
            // they are.
            UpdateShoppingCartData(); 
            UpdatePlayerData();
        }

        private void HandlePlayerItemRemoved(ItemArray itemArray, ItemRecord itemRecord)
        {
            UpdateShoppingCartData();
            UpdatePlayerData();
        }
        
        #endregion     

        private void UpdateSupplyAndDemand()
        {
            MerchantProfessionRecord merchantProfessionRecord = CurrentTrader.GetBehaviourRecord<MerchantProfessionRecord>();
            MarkerRecord marker = CurrentTrader.CurrentEncounterRecord as MarkerRecord ?? merchantProfessionRecord.HomeMarker;
            // Each of the six trading good categories gets its rarity sprite and rarity value from
            // the same marker.
            waterSupply.UpdateData(GetRarityImage(TradingGoodType.Water), marker.GetTradingGoodRarity(TradingGoodType.Water));
            foodAndCommoditiesSupply.UpdateData(GetRarityImage(TradingGoodType.FoodAndCommodities), marker.GetTradingGoodRarity(TradingGoodType.FoodAndCommodities));
            rawMaterialsSupply.UpdateData(GetRarityImage(TradingGoodType.RawMaterials), marker.GetTradingGoodRarity(TradingGoodType.RawMaterials));
            weaponsAndToolsSupply.UpdateData(GetRarityImage(TradingGoodType.WeaponsAndTools), marker.GetTradingGoodRarity(TradingGoodType.WeaponsAndTools));
            spicesSupply.UpdateData(GetRarityImage(TradingGoodType.Spices), marker.GetTradingGoodRarity(TradingGoodType.Spices));
            luxurySupply.UpdateData(GetRarityImage(TradingGoodType.Luxury), marker.GetTradingGoodRarity(TradingGoodType.Luxury));
        }
        
        private SerializedSprite GetRarityImage(TradingGoodType tradingGoodType)
        {
            MerchantProfessionRecord merchantProfessionRecord = CurrentTrader.GetBehaviourRecord<MerchantProfessionRecord>();
            MarkerRecord marker = CurrentTrader.CurrentEncounterRecord as MarkerRecord ?? merchantProfessionRecord.HomeMarker;
            // Six rarities map onto three sprites, and any other value falls back to the normal
            // image. For example, Abundance and Common both show commonRarityImage.
            TradingGoodRarity tradingGoodRarity = marker.GetTradingGoodRarity(tradingGoodType);
            switch (tradingGoodRarity)
            {
                case TradingGoodRarity.Abundance:
                case TradingGoodRarity.Common:
                    return commonRarityImage;
                
                case TradingGoodRarity.Uncommon:
                case TradingGoodRarity.Normal:
                    return normalRarityImage;
                
                case TradingGoodRarity.ExtremelyScarce:
                case TradingGoodRarity.Rare:
                    return rareSupplyImage;
                
                default: 
                    return normalRarityImage;
            }
        }
        #endregion
    }
}
