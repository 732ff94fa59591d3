using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;

/// <summary>
/// The clickable map objects ("clickers"), grouped by id; a group knows its clicks and what its clickers drop.
/// </summary>
public class ClickerManager : MonoBehaviour
{
    [Serializable]
    public class ClickerGroup
    {
        public int ID;
        public int Clicks;
        public List<Item> Drops = new List<Item>();
    }

    public static ClickerManager Instance;

    public List<ClickerGroup> Groups = new List<ClickerGroup>();

    void Awake() { Instance = this; }

    void OnDestroy() { if (Instance == this) Instance = null; }

    public T FindGroup<T>(int _id) where T : ClickerGroup
    {
        return Groups.Find(_g => _g.ID == _id) as T;
    }
}

/// <summary>
/// The clickable behaviour on a map mob.
/// </summary>
public class ClickerObject : MonoBehaviour
{
}

/// <summary>
/// What clickers of a type (group id) drop.
/// </summary>
public static class ToolsDropper
{
    public static Item[] GetAllDropItems(int _clickerType)
    {
        var group = ClickerManager.Instance != null ? ClickerManager.Instance.FindGroup<ClickerManager.ClickerGroup>(_clickerType) : null;
        return group != null ? group.Drops.ToArray() : null;
    }
}
