/*
 * Holds item stacks as a list of item-and-count pairs that both Unity and data-contract
 * serializers can store. Lookups go by item Id through a linear scan. GetItemPair is the single
 * search behind every query, add and remove. Adding merges into an existing pair, and removing
 * drops a pair once its count falls to zero or below.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
[System.Runtime.Serialization.DataContract]
[System.Runtime.Serialization.KnownType(typeof(ItemArray.ItemPair))]
public class ItemArray : IItemArray
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContract]
    private class ItemPair
    {
        [System.Runtime.Serialization.DataMember]
        public IItem item = null;

        [System.Runtime.Serialization.DataMember]
        public int count = 0;

        public ItemPair(IItem item, int count)
        {
            this.item = item;
            this.count = count;
        }
    }

    [SerializeField]
    List<ItemPair> items = new List<ItemPair>();

    public ItemArray()
    {
    }

    #region IItemArray implementation

    public IItem GetItem(int id)
    {
        ItemPair pair = GetItemPair(id);
        return pair == null ? null : pair.item;
    }

    private ItemPair GetItemPair(int id)
    {
        for (int i = 0, n = items.Count; i < n; i++)
        {
            if (items[i].item.Id == id)
            {
                return items[i];
            }
        }

        return null;
    }

    public bool Contains(int id)
    {
        return GetItem(id) != null;
    }

    public bool Contains(IItem item)
    {
        return GetItem(item.Id) != null;
    }

    public virtual bool AddItem(IItem item, int count = 1)
    {
        ItemPair pair = GetItemPair(item.Id);
        if (pair == null)
        {
            items.Add(new ItemPair(item, count));
        }
        else
        {
            // A non-stackable item stays at count 1 however often it is added, while stackable
            // counts sum, e.g. 3 plus 2 gives 5.
            pair.count = item.Stackable ? pair.count + count : 1;
        }

        return true;
    }

    public virtual bool RemoveItem(IItem item, int count = 1)
    {
        ItemPair pair = GetItemPair(item.Id);
        if (pair != null)
        {
            // Removing a non-stackable item zeroes its count; removing more of a stackable item
            // than is held, e.g. 5 from 3, gives -2, and the pair is dropped.
            pair.count = item.Stackable ? pair.count - count : 0;
            if (pair.count <= 0)
            {
                items.Remove(pair);
            }

            return true;
        }

        return false;
    }

    public virtual void Clear()
    {
        items.Clear();
    }

    public virtual int Count(IItem item)
    {
        return Count(item.Id);
    }

    public virtual int Count(int id)
    {
        ItemPair pair = GetItemPair(id);

        return pair == null ? 0 : pair.count;
    }

    #endregion
}
