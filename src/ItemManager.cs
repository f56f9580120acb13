/*
 * Keeps a set of items of one type and finds one of them by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class ItemManager<ItemType> where ItemType : IItem
{
    [SerializeField] HashSet<ItemType> items = new HashSet<ItemType>();
    
    public ItemManager()
    {
    }

    public HashSet<ItemType> Items
    {
        get
        {
            return this.items;
        }
    }

    public ItemType GetItem(int id)
    {
        // SingleOrDefault returns default when no Id matches and throws when two items share the
        // Id.
        return Items.SingleOrDefault(i => i.Id == id);
    }

    public void Add(ItemType item)
    {
        items.Add(item);
    }

    public void Remove(ItemType item)
    {
        items.Remove(item);
    }
}
