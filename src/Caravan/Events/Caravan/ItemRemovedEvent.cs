/*
 * Inventory event naming the removed item record and a Notify flag; pool return clears both, then
 * the base clears the caravan record.
 */
using Caravan.ItemSystem;



namespace Caravan.Events.Caravan
{
    /// <summary>
    /// Inventory Item removed from the inventory.
    /// </summary>
    public class ItemRemovedEvent : InventoryEvent
    {
        public ItemRecord Item
        {
            get;
            set;
        }

        public bool Notify
        {
            get;
            set;
        }

        public override void OnReturnedToPool()
        {
            Item = null;
            Notify = false;

            base.OnReturnedToPool();
        }
    }
}
