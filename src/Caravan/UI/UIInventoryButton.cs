/*
 * Shows the caravan's inventory load as "used/max" and switches to the negative colour with an
 * overload effect when used exceeds max. OnEnable subscribes to inventory and caravan events.
 * OnDisable unsubscribes only while the local player and its caravan record still exist.
 * UpdateData also runs every frame from Update. While the trading window is open with a shopping
 * cart, the count includes pending purchases minus pending sales.
 */
using Caravan.ItemSystem;
using Caravan.UI.Dialogs;
using elbeRo;
using UnityEngine;

namespace Caravan.UI
{
    public class UIInventoryButton : CachedMonoBehaviour
    {
        [VerifyNotNull]
        [SerializeField]
        [Header("Slots label")]
        private UILabel currentLoadLabel;

        [SerializeField]
        [VerifyNotNull]
        private UISprite loadSprite;

        [VerifyNotNull]
        [Header("Overloaded FX")]
        [SerializeField]
        private GameObject overloadEffect;

        protected override void OnEnable()
        {
            base.OnEnable();
            CaravanRecord record = LocalPlayer.Instance.CaravanController.Record;
            record.Inventory.ItemAdded += HandleInventoryUpdated;
            record.Inventory.ItemRemoved += HandleInventoryUpdated;
            record.Inventory.ItemCountChanged += HandleInventoryUpdated;
            record.OnAgentAdded += HandleAgentAdded;
            // Explicit delegate construction, equivalent to passing the method group.
            record.OnAgentRemoved += new CaravanRecord.AgentRemovedDelegate(HandleAgentRemoved);
            record.OnSubCaravanAdded += HandleSubCaravanAdded;
            record.OnSubCaravanAdded += HandleSubCaravanRemoved;
            UpdateData();
        }

        private void OnDisable()
        {
            // The record is checked first so that no event access is attempted once the player or
            // record is gone.
            if (LocalPlayer.Instance.IsInitialized && LocalPlayer.Instance.CaravanController != null && (bool)LocalPlayer.Instance.CaravanController.Record)
            {
                CaravanRecord record = LocalPlayer.Instance.CaravanController.Record;
                record.Inventory.ItemAdded -= HandleInventoryUpdated;
                record.Inventory.ItemRemoved -= HandleInventoryUpdated;
                record.Inventory.ItemCountChanged -= HandleInventoryUpdated;
                record.OnAgentAdded -= HandleAgentAdded;
                record.OnAgentRemoved -= new CaravanRecord.AgentRemovedDelegate(HandleAgentRemoved);
                record.OnSubCaravanAdded -= HandleSubCaravanAdded;
                record.OnSubCaravanAdded -= HandleSubCaravanRemoved;
            }
        }

        /// <summary>
        /// Recomputes every frame, so shopping-cart changes still show even though no handler here
        /// is subscribed to the cart.
        /// </summary>
        private void Update()
        {
            this.UpdateData();
        }

        private void HandleAgentRemoved(CaravanRecord caravanRecord, SubCaravanRecord subCaravanRecord, Caravan.Agent.AgentRecord agentRecord, bool destroyAgent, SubCaravanRecord.SubCaravanDiff diff)
        {
            this.UpdateData();
        }

        private void HandleSubCaravanAdded(CaravanRecord caravanRecord, SubCaravanRecord subCaravanRecord)
        {
            this.UpdateData();
        }

        private void HandleSubCaravanRemoved(CaravanRecord caravanRecord, SubCaravanRecord subCaravanRecord)
        {
            this.UpdateData();
        }

        private void HandleAgentAdded(CaravanRecord arg1, SubCaravanRecord arg2, Caravan.Agent.AgentRecord arg3, SubCaravanRecord.SubCaravanDiff arg4)
        {
            this.UpdateData();
        }

        private void HandleInventoryUpdated(ItemArray items, ItemRecord item)
        {
            this.UpdateData();
        }

        private void UpdateData()
        {
            if (LocalPlayer.Instance.IsInitialized)
            {
                CaravanRecord record = LocalPlayer.Instance.CaravanController.Record;
                // Example: max 20, 18 items, a cart buying 4 and selling 1 gives 21, which is over
                // 20, so both turn the negative colour, the effect turns on and the label reads
                // "21/20". Being exactly at max is not overloaded.
                int num = record.GetMaxInventorySlots();
                int num2 = record.Inventory.GetItemCount(false);
                if (!UITradingWindow.Instance.IsHiding && UITradingWindow.Instance.ShoppingCart != null)
                {
                    num2 += UITradingWindow.Instance.ShoppingCart.GetBuyItemCount();
                    num2 -= UITradingWindow.Instance.ShoppingCart.GetSellItemCount();
                }
                this.currentLoadLabel.color = ((num2 > num) ? GameSettings.NegativeColor : GameSettings.RegularColor);
                this.loadSprite.color = ((num2 > num) ? GameSettings.NegativeColor : GameSettings.RegularColor);
                this.overloadEffect.SetActive(num2 > num);
                this.currentLoadLabel.text = num2 + "/" + num;
            }
        }
    }
}
