/*
 * An inventory that belongs to one caravan and adds side effects to the base add and remove
 * operations. Each override first defers to the base class. Only when the base call succeeds does
 * it log the change, update the item's ownership and send an added or removed event. That event
 * carries the caravan, the item and a notify flag. Adding also triggers the Steam inventory
 * achievement check.
 */
using System.Runtime.Serialization;
using UnityEngine;

using Caravan.ItemSystem;

namespace Caravan
{
    [System.Serializable]
    [DataContract]
    public class CaravanInventory : AbstractInventory
    {
        /// <summary>
        /// The owner is stored as a reference object, which both the data contract and Unity
        /// serialize. The constructor replaces this default instance.
        /// </summary>
        [DataMember]
        [SerializeField]
        CaravanRef ownerCaravan = new CaravanRef();

        /// <summary>
        /// The optional inventory is forwarded to the base constructor. The record is then
        /// converted into the stored reference.
        /// </summary>
        public CaravanInventory(CaravanRecord caravan, AbstractInventory inventory = null) : base(inventory)
        {
            ownerCaravan = caravan;
        }

        /// <summary>
        /// This is left out of the data contract so that only the reference field is written. The
        /// getter converts the reference back into a record.
        /// </summary>
        [IgnoreDataMember]
        public CaravanRecord OwnerCaravanRecord { get { return ownerCaravan; } }

        public override bool AddItem(ItemRecord item, bool removeFromOwner = true, bool notify = false)
        {
            bool success = base.AddItem(item, removeFromOwner, notify);

            // Side effects run only after a successful base add, so a rejected item keeps its
            // previous owners.
            if (success)
            {
                Debug.Log("Item added: " + item.Item.Name);

                TravelLog.LogEvent("Inventory - Item Added: " + item.Item.name);

                Steamworks.SteamStatsAndAchievements.Instance.CheckInventoryAchievements();

                // The agent owner is cleared before the caravan owner is set, so the item is no
                // longer listed as held by an agent.
                item.OwnerAgent = null;
                item.OwnerCaravan = ownerCaravan;

                EventSystem.Instance.SendEvent<Events.Caravan.ItemAddedEvent>
                (
                    delegate (Events.Caravan.ItemAddedEvent e)
                    {
                        e.CaravanRecord = ownerCaravan;
                        e.Item = item;
                        // Quest items always request a notification, even when the caller passed
                        // false.
                        e.Notify = notify || item.QuestItem;
                    }
                );
            }

            return success;
        }

        public override bool RemoveItem(ItemRecord item, bool notify = false)
        {
            bool success = base.RemoveItem(item, notify);

            if (success)
            {
                TravelLog.LogEvent("Inventory - Item Removed: " + item.Item.name);

                // Only the item's owner is cleared. The event below still names this caravan, so
                // listeners know where the item came from.
                item.OwnerCaravan = null;

                EventSystem.Instance.SendEvent<Events.Caravan.ItemRemovedEvent>
                (
                    delegate (Events.Caravan.ItemRemovedEvent e)
                    {
                        e.CaravanRecord = ownerCaravan;
                        e.Item = item;
                        e.Notify = notify || item.QuestItem;
                    }
                );
            }

            return success;
        }
    } // CaravanInventory
} // namespace Caravan
