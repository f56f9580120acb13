/*
 * Shows one caravan's inventory and accepts items dragged into it. Show stores the caravan record,
 * and UpdateData binds the inventory view to that caravan's items. It also passes the caravan's
 * current marker and getters, so the view reads the item count and slot limit when it needs them.
 * While dragging, only inventory items are marked as movable. A dropped inventory item is first
 * unequipped from its hero if it is an equipped artifact, then added to the caravan inventory.
 */
namespace Caravan.UI.Dialogs {
    using Caravan.Agent;
    using Caravan.Encounter;
    using Caravan.ItemSystem;
    using elbeRo;
    using UnityEngine;

    [AddComponentMenu("Caravan/UI/Dialogs/Caravan Inventory")]
    public class UICaravanInventory : AbstractDialog<UICaravanInventory> {
        [VerifyNotNull]
        [SerializeField]
        private UIInventory inventory;

        public CaravanRecord CurrentCaravan { get; private set; }

        protected override void OnAwake() {
            base.OnAwake();
            // The handlers are attached once, at wake, and stay attached for the component's
            // lifetime.
            this.inventory.OnItemDragOver += this.HandleItemDragOverEvent;
            this.inventory.OnItemDropped += this.HandleItemDroppedEvent;
        }

        public void Show(CaravanRecord caravanRecord, System.Action onHide = null, System.Action onCompleted = null) {
            this.CurrentCaravan = caravanRecord;
            this.ShowInternal(onHide, onCompleted);
        }

        public override void UpdateData() {
            // The marker is null whenever the current encounter is not a MarkerRecord.
            var markerRecord = CurrentCaravan.CurrentEncounterRecord as MarkerRecord;
            this.inventory.UpdateData(
                itemArray: this.CurrentCaravan.Inventory,
                markerRecord: markerRecord,
                itemCountGetter: () => { return this.CurrentCaravan.Inventory.GetItemCount(false); },
                maxSlotsGetter: () => { return this.CurrentCaravan.GetMaxInventorySlots(); },
                resetScroll: true);
        }

        /// <summary>
        /// Drops of anything other than a UIInventoryItem are ignored.
        /// </summary>
        private void HandleItemDroppedEvent(IDragDropContainer container, UICaravanDragDropItem dragDropItem) {
            if (dragDropItem is UIInventoryItem) {
                var item = (dragDropItem as UIInventoryItem).Item;
                // Unequipping happens only for artifacts whose owner is a HeroRecord; another
                // owner type casts to null and is skipped.
                if (item.ItemType == ItemType.Artifact && (bool)item.OwnerAgent) {
                    var hero = item.OwnerAgent as HeroRecord;
                    if ((bool)hero && hero.IsEquipped(item)) {
                        hero.UnequipItem(item);
                    }
                }

                // The item is added whether or not it was unequipped.
                this.CurrentCaravan.Inventory.AddItem(item, true, false);
            }
        }

        private void HandleItemDragOverEvent(IDragDropContainer container, UICaravanDragDropItem dragDropItem) {
            dragDropItem.VisualMode = dragDropItem is UIInventoryItem
                ? DragDropVisualMode.Move
                : DragDropVisualMode.Rejected;
        }
    }
}
