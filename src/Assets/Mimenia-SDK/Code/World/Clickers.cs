/*
 * Keeps a list of clicker groups, each with an ID, a click count and drops. ToolsDropper reads a
 * group's drops by ID through the single ClickerManager instance.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;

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
        // Takes the first group with a matching ID; the as cast gives null when none matches or
        // the group is not a T.
        return Groups.Find(_g => _g.ID == _id) as T;
    }
}

public class ClickerObject : MonoBehaviour
{
}

public static class ToolsDropper
{
    public static Item[] GetAllDropItems(int _clickerType)
    {
        var group = ClickerManager.Instance != null ? ClickerManager.Instance.FindGroup<ClickerManager.ClickerGroup>(_clickerType) : null;
        // Null when there is no manager or no group; otherwise a new array copied from the drop
        // list.
        return group != null ? group.Drops.ToArray() : null;
    }
}
