using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;

/// <summary>
/// Static description of an entity kind: id, name, icon, view prefab, category, behaviour class,
/// component assets and tuning values. An asset (Resources/Entities/Data/<name>.json) listed by EntityDatabase.
/// </summary>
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

    public Type GetBehaviour() { return Type.GetType(Behaviour); }

    public List<ScriptableObject> ComponentList() { return Components; }

    public T GetSettings<T>() where T : class, iComponentSettings
    {
        foreach (ComponentBase component in Components)
        {
            var settings = component.GetSettings as T;
            if (settings != null) return settings;
        }
        return null;
    }
}

/// <summary>
/// Tuning values of an entity kind ("size", "speed", ...).
/// </summary>
public static class FilterValues
{
    public static float GetValue(EntityData _data, string _key, float _default)
    {
        var value = _data != null ? _data.Values.Find(_v => _v.Key == _key) : null;
        return value != null ? value.Number : _default;
    }
}
