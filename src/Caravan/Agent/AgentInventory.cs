/*
 * Inventory owned by one agent that keeps each item's owner fields in step with where the item
 * sits. The constructor can take its size and starting contents from inventory settings. The add
 * and remove overrides let the base inventory do the work, then update the item only when the base
 * call succeeds, so a rejected add or remove leaves the item's ownership untouched.
 */
using System;
using System.Runtime.Serialization;
using Caravan.ItemSystem;
using UnityEngine;


namespace Caravan.Agent
{
    [Serializable]
    [DataContract]
    public class AgentInventory : AbstractInventory
    {
        #region MemberDeclarations

        [SerializeField]
        [DataMember]
        private int size = 16;

        [SerializeField]
        [DataMember]
        private AgentRef ownerAgent = new AgentRef();

        #endregion


        #region Constructors & Deconstructors

        /// <summary>
        /// When settings are given, the size is copied first and then their items are added through
        /// AddItems. Without settings, the size stays at 16 and no items are added here.
        /// </summary>
        public AgentInventory(AgentRecord owner, InventorySettings inventorySettings=null) : base(null)
        {
            ownerAgent = owner;
            if (inventorySettings != null)
            {
                size = inventorySettings.Size;
                AddItems(inventorySettings);
            }
        }

        #endregion

        #region Properties

        [IgnoreDataMember]
        public int Size
        {
            get
            {
                return this.size;
            }
            set
            {
                this.size = value;
            }
        }

        [IgnoreDataMember]
        public AgentRecord OwnerRecord
        {
            get { return ownerAgent; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// On success the item's agent owner becomes this inventory's owner and its caravan owner
        /// is cleared, so the item no longer points at a caravan.
        /// </summary>
        public override bool AddItem(ItemRecord item, bool removeFromOwner=true, bool notify=false)
        {
                var success = base.AddItem(item, removeFromOwner, notify);
                if(success)
                {
                    item.OwnerAgent = ownerAgent;
                    item.OwnerCaravan = null;
                }
                return success;

        }

        /// <summary>
        /// Only the agent owner is cleared on success. The caravan owner is left as it is, for
        /// whichever inventory takes the item next.
        /// </summary>
        public override bool RemoveItem(ItemRecord item, bool notify=false)
        {
            var success = base.RemoveItem(item, notify);
            if(success)
            {
                item.OwnerAgent = null;
            }
            return success;
        }
        # endregion
    }
}
