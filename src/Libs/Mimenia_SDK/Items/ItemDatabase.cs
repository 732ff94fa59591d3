using System;
using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Prime31;
using UnityEngine;

/// <summary>Base of the SDK's database entries: assets with an int id.</summary>
public class DatabaseEntry : ScriptableObject
{
    public int id;
}

/// <summary>Item description kinds for the hint texts.</summary>
public class ItemDescription
{
    public enum Type
    {
        info,
        info_use,
        EntityUsePlace,
    }
}

/// <summary>An item definition: an asset under Resources/Items, listed by the item database.</summary>
public class ItemData : DatabaseEntry
{
    public Sprite icon;
    public ItemCategory category;
    public int Level;
    /// <summary>Base price in coins.</summary>
    public int basicPrice;
    /// <summary>Bit flags of the item's groups.</summary>
    public int TagMask;
    /// <summary>Takes no storage space (currencies, experience).</summary>
    public bool weightless;
    /// <summary>How the item is produced; null when it is not.</summary>
    public ItemCraftData recipe;

    public string GetDecription(ItemDescription.Type _type)
    {
        return Language.Get(name + "_" + _type);
    }

    public void GetDecription(ItemDescription.Type _type, out string _description, out Sprite _icon)
    {
        _description = GetDecription(_type);
        _icon = icon;
    }

    public ItemCraftData GetRecipe() { return recipe; }
    public ItemCraftData GetRecipe(EntityBase _producer) { return recipe; }
    public ItemCraftData GetRecipe(EntityData _producer) { return recipe; }
    public ItemCraftData GetRecipe(ComponentJobQueueData _queue) { return recipe; }

    /// <summary>Moves the camera to a building that produces this item.</summary>
    public void ShowProducerDefault(Extensions.ProducerType _type)
    {
        ShowEntity(EntityDatabase.instance.GetProducer(id));
    }

    /// <summary>Moves the camera to a building that makes something out of this item.</summary>
    public void ShowUserDefault()
    {
        foreach (ItemData product in ItemDatabase.instance.All)
            if (product.recipe != null && product.recipe.Components.Exists(c => c.id == id))
            {
                ShowEntity(EntityDatabase.instance.GetProducer(product.id));
                return;
            }
    }

    static void ShowEntity(EntityData _data)
    {
        if (_data == null || Player.Current == null) return;
        List<EntityBase> entities = Player.Current.Entities.GetEntities(_data);
        if (entities.Count > 0)
            GameCamera.instance.Show(entities[0].ViewObjectTransform.position);
    }
}

/// <summary>
/// Every item definition, by id, and the ids of the special items. Read on first use from Resources/Databases/Items.json:
/// { "basicCurrency": id, "bankCurrency": id, "exp": id, "secondaryCurrency": id, "levels": [exp needed for level 1, 2, ...],
///   "items": [ ItemData asset paths ("Items/wheat") ] }. The items are loaded through Resources, so a prefab that names one
/// ("prefab:Items/wheat") gets the very same ItemData.
/// </summary>
public class ItemDatabase
{
    public const string ResourcePath = "Databases/Items";

    static ItemDatabase _instance;

    public static ItemDatabase instance
    {
        get { return _instance ?? (_instance = new ItemDatabase(Resources.Load<TextAsset>(ResourcePath).text)); }
    }

    /// <summary>Coins.</summary>
    public int basicCurrencyId;
    /// <summary>Gems.</summary>
    public int bankCurrencyId;
    public int expId;
    public ItemData secondaryCurrency;
    /// <summary>The highest item id.</summary>
    public int maxID;
    /// <summary>levels[i]: the experience needed for level i + 1.</summary>
    public int[] levels;

    readonly Dictionary<int, string> paths = new Dictionary<int, string>();

    ItemDatabase(string _json)
    {
        JsonObject data = (JsonObject)Json.decode(_json);
        foreach (object path in data.Get<JsonArray>("items", null))
        {
            int id = Resources.Load<ItemData>((string)path).id;
            paths[id] = (string)path;
            maxID = Math.Max(maxID, id);
        }
        basicCurrencyId = data.Get("basicCurrency", 0);
        bankCurrencyId = data.Get("bankCurrency", 0);
        expId = data.Get("exp", 0);
        secondaryCurrency = this[data.Get("secondaryCurrency", 0)];
        JsonArray levelList = data.Get<JsonArray>("levels", null);
        levels = new int[levelList.Count];
        for (int i = 0; i < levels.Length; i++)
            levels[i] = levelList[i].Cast(0);
    }

    /// <summary>The definition, or null for an unknown id.</summary>
    public ItemData this[int _id]
    {
        get
        {
            string path;
            return paths.TryGetValue(_id, out path) ? Resources.Load<ItemData>(path) : null;
        }
    }

    public IEnumerable<ItemData> All { get { return paths.Keys.Select(_id => this[_id]); } }

    /// <summary>A JSON list of { "id", "count" } as Items.</summary>
    public static List<Item> ReadItems(JsonArray _list)
    {
        List<Item> result = new List<Item>();
        if (_list != null)
            foreach (JsonObject o in _list)
                result.Add(new Item(o));
        return result;
    }
}
