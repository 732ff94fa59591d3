using System;
using UnityEngine;

/// <summary>
/// Inspector: shows the field only when another field's value, as text, equals the value.
/// </summary>
public class ConditionVisibleAttribute : PropertyAttribute
{
    public ConditionVisibleAttribute(string fieldName, string value)
    {
    }
}

/// <summary>
/// Inspector: picks a database entry, optionally of one category.
/// </summary>
public class DatabaseEntryFilterAttribute : PropertyAttribute
{
    public DatabaseEntryFilterAttribute()
    {
    }

    public DatabaseEntryFilterAttribute(string category)
    {
    }
}

/// <summary>
/// Inspector: limits a TypeSerialized to subclasses of the base type.
/// </summary>
public class TypeSerialisedFilterAttribute : PropertyAttribute
{
    public TypeSerialisedFilterAttribute(Type baseType, bool flag = true)
    {
    }
}

/// <summary>
/// Inspector: picks a world position in the scene view.
/// </summary>
public class VectorPositionerAttribute : PropertyAttribute
{
}
