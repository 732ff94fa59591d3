/*
 * ItemDatabase is a lazily built singleton that reads a JSON list of resource paths, loads each
 * ItemData once to learn its id, and then keeps only an id-to-path map; the indexer calls
 * Resources.Load for every lookup. ItemData is a ScriptableObject entry with icon, category,
 * prices and one recipe, and its Show methods point GameCamera at the first placed entity that
 * produces an item. ReadItems turns saved JSON item lists into Item objects for the quest
 * managers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Prime31;
using UnityEngine;

public class DatabaseEntry : ScriptableObject
{
    public int id;
}

public class ItemDescription
{
    public enum Type
    {
        info,
        info_use,
        EntityUsePlace,
    }
}

public class ItemData : DatabaseEntry
{
    public Sprite icon;
    public ItemCategory category;
    public int Level;
    public int basicPrice;
    public int TagMask;
    public bool weightless;
    public ItemCraftData recipe;

    public string GetDecription(ItemDescription.Type _type)
    {
        // The localisation key joins the asset name and the enum member name, e.g. an asset
        // "wheat" with Type.info_use asks for "wheat_info_use".
        return Language.Get(name + "_" + _type);
    }

    public void GetDecription(ItemDescription.Type _type, out string _description, out Sprite _icon)
    {
        _description = GetDecription(_type);
        _icon = icon;
    }

    /// <summary>
    /// Every overload ignores its argument and returns the same recipe field.
    /// </summary>
    public ItemCraftData GetRecipe() { return recipe; }
    public ItemCraftData GetRecipe(EntityBase _producer) { return recipe; }
    public ItemCraftData GetRecipe(EntityData _producer) { return recipe; }
    public ItemCraftData GetRecipe(ComponentJobQueueData _queue) { return recipe; }

    /// <summary>
    /// _type is ignored; the producer is looked up by this item's id.
    /// </summary>
    public void ShowProducerDefault(Extensions.ProducerType _type)
    {
        ShowEntity(EntityDatabase.instance.GetProducer(id));
    }

    /// <summary>
    /// The first product in All whose recipe lists this item as a component is used, and the search
    /// stops there even when that producer has no placed entity.
    /// </summary>
    public void ShowUserDefault()
    {
        foreach (ItemData product in ItemDatabase.instance.All)
            if (product.recipe != null && product.recipe.Components.Exists(c => c.id == id))
            {
                ShowEntity(EntityDatabase.instance.GetProducer(product.id));
                return;
            }
    }

    /// <summary>
    /// Nothing happens with null data, no current player or no placed entity of that kind;
    /// otherwise the camera goes to the first entity in the list.
    /// </summary>
    static void ShowEntity(EntityData _data)
    {
        if (_data == null || Player.Current == null) return;
        List<EntityBase> entities = Player.Current.Entities.GetEntities(_data);
        if (entities.Count > 0)
            GameCamera.instance.Show(entities[0].ViewObjectTransform.position);
    }
}

public class ItemDatabase
{
    public const string ResourcePath = "Databases/Items";

    static ItemDatabase _instance;

    public static ItemDatabase instance
    {
        get { return _instance ?? (_instance = new ItemDatabase(Resources.Load<TextAsset>(ResourcePath).text)); }
    }

    public int basicCurrencyId;
    public int bankCurrencyId;
    public int expId;
    public ItemData secondaryCurrency;
    public int maxID;
    public int[] levels;

    readonly Dictionary<int, string> paths = new Dictionary<int, string>();

    ItemDatabase(string _json)
    {
        JsonObject data = (JsonObject)Json.decode(_json);
        foreach (object path in data.Get<JsonArray>("items", null))
        {
            // A repeated id keeps the later path, and maxID ends as the largest id seen, or 0 for
            // an empty list.
            int id = Resources.Load<ItemData>((string)path).id;
            paths[id] = (string)path;
            maxID = Math.Max(maxID, id);
        }
        basicCurrencyId = data.Get("basicCurrency", 0);
        bankCurrencyId = data.Get("bankCurrency", 0);
        expId = data.Get("exp", 0);
        // This line must follow the loop because the indexer reads paths; an id missing from the
        // list leaves secondaryCurrency null.
        secondaryCurrency = this[data.Get("secondaryCurrency", 0)];
        JsonArray levelList = data.Get<JsonArray>("levels", null);
        levels = new int[levelList.Count];
        // Each level value is cast with 0 as the fallback, in the order given in the JSON.
        for (int i = 0; i < levels.Length; i++)
            levels[i] = levelList[i].Cast(0);
    }

    public ItemData this[int _id]
    {
        get
        {
            string path;
            return paths.TryGetValue(_id, out path) ? Resources.Load<ItemData>(path) : null;
        }
    }

    /// <summary>
    /// The sequence is lazy, so each enumeration loads each asset again, in the key order of the
    /// map.
    /// </summary>
    public IEnumerable<ItemData> All { get { return paths.Keys.Select(_id => this[_id]); } }

    public static List<Item> ReadItems(JsonArray _list)
    {
        List<Item> result = new List<Item>();
        // A null list gives an empty result instead of null.
        if (_list != null)
            foreach (JsonObject o in _list)
                result.Add(new Item(o));
        return result;
    }
}
