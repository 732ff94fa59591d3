/*
 * Extension helpers: delegate calls that ignore null, a next-frame call, dictionary and list
 * lookups with defaults, a Fisher–Yates shuffle, value conversion with a fallback, and a few
 * vector, collider and sprite calculations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Random = UnityEngine.Random;

public static class Extensions
{
    public enum ProducerType
    {
        Everything,
    }

    #region Delegates

    public static void Execute(this Action _action)
    {
        if (_action != null) _action();
    }

    public static void Execute<T>(this Action<T> _action, T _arg)
    {
        if (_action != null) _action(_arg);
    }

    public static void Execute<T1, T2>(this Action<T1, T2> _action, T1 _arg1, T2 _arg2)
    {
        if (_action != null) _action(_arg1, _arg2);
    }

    public static void Execute<T1, T2, T3>(this Action<T1, T2, T3> _action, T1 _arg1, T2 _arg2, T3 _arg3)
    {
        if (_action != null) _action(_arg1, _arg2, _arg3);
    }

    public static void Execute<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> _action, T1 _arg1, T2 _arg2, T3 _arg3, T4 _arg4)
    {
        if (_action != null) _action(_arg1, _arg2, _arg3, _arg4);
    }

    /// <summary>
    /// Runs the action one frame later through a coroutine on the owner, so it is dropped if the
    /// owner's object is destroyed or deactivated first.
    /// </summary>
    public static void CallTimeout(this MonoBehaviour _owner, Action _action)
    {
        _owner.StartCoroutine(CallNextFrame(_action));
    }

    static IEnumerator CallNextFrame(Action _action)
    {
        yield return null;
        _action.Execute();
    }

    #endregion

    #region Dictionaries

    public static TValue Request<TKey, TValue>(this IDictionary<TKey, TValue> _dictionary, TKey _key, TValue _default)
    {
        TValue value;
        return _dictionary.TryGetValue(_key, out value) ? value : _default;
    }

    public static void Replace<TKey, TValue>(this IDictionary<TKey, TValue> _dictionary, TKey _key, TValue _value)
    {
        // Adds or overwrites.
        _dictionary[_key] = _value;
    }

    /// <summary>
    /// Returns false and keeps the old value when the key already exists.
    /// </summary>
    public static bool AddOnce<TKey, TValue>(this IDictionary<TKey, TValue> _dictionary, TKey _key, TValue _value)
    {
        if (_dictionary.ContainsKey(_key)) return false;
        _dictionary.Add(_key, _value);
        return true;
    }

    public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> _dictionary, TKey _key)
    {
        return _dictionary.Request(_key, default(TValue));
    }

    /// <summary>
    /// A missing key gets a new value stored, so later calls return that same value.
    /// </summary>
    public static TValue GetOrNew<TKey, TValue>(this IDictionary<TKey, TValue> _dictionary, TKey _key) where TValue : new()
    {
        TValue value;
        if (!_dictionary.TryGetValue(_key, out value))
        {
            value = new TValue();
            _dictionary.Add(_key, value);
        }
        return value;
    }

    #endregion

    #region Lists

    public static bool AddOnce<T>(this IList<T> _list, T _item)
    {
        if (_list.Contains(_item)) return false;
        _list.Add(_item);
        return true;
    }

    /// <summary>
    /// A null list or an index out of range gives the default.
    /// </summary>
    public static T Get<T>(this IList<T> _list, int _index, T _default = default(T))
    {
        return _list.IsInRange(_index) ? _list[_index] : _default;
    }

    public static bool IsInRange<T>(this IList<T> _list, int _index)
    {
        return _list != null && _index >= 0 && _index < _list.Count;
    }

    public static T First<T>(this IList<T> _list, T _default = default(T))
    {
        return _list != null && _list.Count > 0 ? _list[0] : _default;
    }

    /// <summary>
    /// With 3 items, index 5 gives item 2 and -1 gives item 0.
    /// </summary>
    public static T GetClamped<T>(this IList<T> _list, int _index, T _default)
    {
        if (_list == null || _list.Count == 0) return _default;
        return _list[Mathf.Clamp(_index, 0, _list.Count - 1)];
    }

    public static void Shuffle<T>(this IList<T> _list)
    {
        // The integer Range excludes its upper bound, so i + 1 lets an item stay in place.
        for (int i = _list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = _list[i];
            _list[i] = _list[j];
            _list[j] = temp;
        }
    }

    #endregion

    #region Values

    /// <summary>
    /// Null and non-convertible values give the default. Conversion uses the invariant culture:
    /// "12" to int gives 12, and a failure such as "abc" gives the default.
    /// </summary>
    public static T Cast<T>(this object _value, T _default)
    {
        if (_value is T) return (T)_value;
        if (!(_value is IConvertible)) return _default;
        try
        {
            return (T)Convert.ChangeType(_value, typeof(T), CultureInfo.InvariantCulture);
        }
        catch (SystemException)
        {
            return _default;
        }
    }

    public static T GetStaticFieldValue<T>(this Type _type, string _name, BindingFlags _flags)
    {
        FieldInfo field = _type.GetField(_name, _flags);
        // A missing field or an instance field gives the default.
        if (field == null || !field.IsStatic) return default(T);
        return field.GetValue(null).Cast(default(T));
    }

    #endregion

    #region Unity

    public static Vector3 Sign(this Vector3 _vector)
    {
        // Zero counts as positive.
        return new Vector3(_vector.x >= 0f ? 1f : -1f, _vector.y >= 0f ? 1f : -1f, _vector.z >= 0f ? 1f : -1f);
    }

    public static Vector3 GetRandomPoint(this BoxCollider _box)
    {
        Vector3 size = _box.size;
        // Picked in the box's local space and then transformed, so the box's center offset,
        // rotation and scale all apply.
        Vector3 local = _box.center + new Vector3(Random.Range(-0.5f, 0.5f) * size.x, Random.Range(-0.5f, 0.5f) * size.y, Random.Range(-0.5f, 0.5f) * size.z);
        return _box.transform.TransformPoint(local);
    }

    /// <summary>
    /// Returns the sprite's texture rect as normalized UVs, shrunk by _inset pixels on each side: a
    /// 256-wide texture with rect 64 to 128 and inset 1 gives 65/256 to 127/256. Without a texture
    /// the full 0 to 1 rect is returned.
    /// </summary>
    public static Rect UVs(this Sprite _sprite, Vector2 _inset)
    {
        Texture2D texture = _sprite.texture;
        if (texture == null) return new Rect(0, 0, 1, 1);
        Rect rect = _sprite.textureRect;
        float width = texture.width, height = texture.height;
        return Rect.MinMaxRect((rect.xMin + _inset.x) / width, (rect.yMin + _inset.y) / height, (rect.xMax - _inset.x) / width, (rect.yMax - _inset.y) / height);
    }

    #endregion
}

// Named in using directives only; the helpers themselves are the global Extensions.
namespace Mimenia.SDK.Extensions
{
}
