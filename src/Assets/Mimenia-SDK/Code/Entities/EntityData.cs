/*
 * An asset describing an entity type: id, visuals, category, a behaviour type name, component
 * assets and named numeric values. GetSettings finds component settings by type. FilterValues
 * reads the named values and falls back to a default when a value is missing.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;

public class EntityData : ScriptableObject
{
    [Serializable]
    public class Value
    {
        public string Key;
        public float Number;
    }

    public int id;
    public Sprite icon;
    public GameObject prefab;
    public EntityCategory Category;
    public string Behaviour;
    public List<ScriptableObject> Components = new List<ScriptableObject>();
    public List<Value> Values = new List<Value>();

    /// <summary>
    /// Type.GetType returns null when the name cannot be resolved.
    /// </summary>
    public Type GetBehaviour() { return Type.GetType(Behaviour); }

    public List<ScriptableObject> ComponentList() { return Components; }

    public T GetSettings<T>() where T : class, iComponentSettings
    {
        // Each entry is cast to ComponentBase, and the first settings of type T are returned.
        foreach (ComponentBase component in Components)
        {
            var settings = component.GetSettings as T;
            if (settings != null) return settings;
        }
        return null;
    }
}

public static class FilterValues
{
    /// <summary>
    /// Takes the first entry with a matching key. With null data or a missing key it returns
    /// _default, so GetValue(data, "time", 60) gives 60 when there is no "time" entry.
    /// </summary>
    public static float GetValue(EntityData _data, string _key, float _default)
    {
        var value = _data != null ? _data.Values.Find(_v => _v.Key == _key) : null;
        return value != null ? value.Number : _default;
    }
}
