/*
 * Item pairs an item id with a count, both kept as ProtectedValue, and reads its name, category
 * and weight flag from ItemDatabase.instance by that id. Equality and hashing use the id alone,
 * while the + and - operators change the left-hand item in place. ItemCraftData holds a recipe
 * (product, components, time, level) and sorts by level, then by product id. The delegates give
 * the shapes of item-change notifications, with and without a player and visual source.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Plugins;
using Prime31;
using UnityEngine;

namespace Mimenia.SDK.Items
{
    public enum ItemCategory
    {
        None,
        Currency,
        Crop,
        AnimalFood,
        AnimalProduct,
        Product,
        Material,
    }

    public enum ProcessMethod
    {
        Reject,
        Truncate,
        NoCheck,
        ExecuteStepByStep,
    }

    public enum DisplayType
    {
        Normal,
        Hidden,
    }

    public delegate void PlayerItemsHandler(int id, int count, StatisticTag tag);
    public delegate void PlayerItemsHandlerGlobal(Player player, int id, int count, StatisticTag tag);
    public delegate void PlayerItemsHandlerVisual(int id, int count, GameObject source, DisplayType type, bool isFirstItem);
    public delegate void PlayerItemsHandlerVisualGlobal(Player player, int id, int count, GameObject source, DisplayType type, bool isFirstItem);

    [Serializable]
    public class Item
    {
        [SerializeField] ProtectedValue itemId;
        [SerializeField] ProtectedValue count;

        public Item()
        {
        }

        public Item(int _id, int _count)
        {
            itemId = _id;
            count = _count;
        }

        public Item(Item _other) : this(_other.id, _other.Count)
        {
        }

        /// <summary>
        /// A missing "id" or "count" key becomes 0.
        /// </summary>
        public Item(JsonObject _data) : this(JSONHelper.Get(_data, "id", 0), JSONHelper.Get(_data, "count", 0))
        {
        }

        public int id { get { return itemId; } }

        public ProtectedValue Count
        {
            get { return count; }
            set { count = value; }
        }

        /// <summary>
        /// The database is asked again on every access; an id it doesn't know gives null, which
        /// makes name null, Category None and IsWeightless true.
        /// </summary>
        public ItemData Data { get { return ItemDatabase.instance[id]; } }

        public string name { get { return Data != null ? Data.name : null; } }

        public ItemCategory Category { get { return Data != null ? Data.category : ItemCategory.None; } }

        public bool IsWeightless { get { return Data == null || Data.weightless; } }

        /// <summary>
        /// Capacity comes from Player.Current, not from the player that holds the item; weightless
        /// items, and the case with no current player, give 0.
        /// </summary>
        public int maxCapacity { get { return IsWeightless || Player.Current == null ? 0 : Player.Current.Items.Size; } }

        public Item Clone()
        {
            return new Item(id, Count);
        }

        public JsonObject Serialize()
        {
            return new JsonObject { { "id", id }, { "count", (int)Count } };
        }

        /// <summary>
        /// Counts in the list are overwritten in place, e.g. count 4 with multiplier 1.1 gives 4.4,
        /// which becomes 5 when rounding up and 4 otherwise.
        /// </summary>
        public static void BoostItems(List<Item> _items, float _multiplier, bool _roundUp)
        {
            foreach (Item item in _items)
                item.Count = _roundUp ? Mathf.CeilToInt(item.Count * _multiplier) : Mathf.RoundToInt(item.Count * _multiplier);
        }

        /// <summary>
        /// The left item is changed and then returned, so "a + 5" also raises a's count for every
        /// holder of that reference.
        /// </summary>
        public static Item operator +(Item _item, int _count)
        {
            _item.count = _item.count + _count;
            return _item;
        }

        public static Item operator -(Item _item, int _count)
        {
            _item.count = _item.count - _count;
            return _item;
        }

        /// <summary>
        /// Only the count is taken from _other; ids are not compared, so adding a different item
        /// still raises _item's count.
        /// </summary>
        public static Item operator +(Item _item, Item _other)
        {
            return _item + (int)_other.Count;
        }

        /// <summary>
        /// Counts are ignored: Item(7, 1) == Item(7, 50) is true, and two null references are
        /// equal.
        /// </summary>
        public static bool operator ==(Item _a, Item _b)
        {
            if (ReferenceEquals(_a, _b)) return true;
            if (ReferenceEquals(_a, null) || ReferenceEquals(_b, null)) return false;
            return _a.id == _b.id;
        }

        public static bool operator !=(Item _a, Item _b)
        {
            return !(_a == _b);
        }

        public override bool Equals(object _other)
        {
            return this == _other as Item;
        }

        /// <summary>
        /// The hash matches the id-only equality, so a Dictionary or HashSet treats items with the
        /// same id as one key whatever their counts.
        /// </summary>
        public override int GetHashCode()
        {
            return id;
        }

        public override string ToString()
        {
            return name + " x" + Count;
        }
    }

    [Serializable]
    public class ItemCraftData : IComparable<ItemCraftData>
    {
        public Item Item;
        public List<Item> Components = new List<Item>();
        public int Time;
        public int Level;

        public ItemCraftData()
        {
        }

        public ItemCraftData(Item _product)
        {
            Item = _product;
        }

        /// <summary>
        /// Both sides need Item set. Levels 2 and 3 give -1; at equal levels the product ids
        /// decide.
        /// </summary>
        public int CompareTo(ItemCraftData _other)
        {
            int result = Level.CompareTo(_other.Level);
            return result != 0 ? result : Item.id.CompareTo(_other.Item.id);
        }
    }
}
