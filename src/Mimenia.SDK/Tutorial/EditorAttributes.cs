/*
 * Attributes for inspector fields, each derived from Unity's PropertyAttribute so that a property
 * drawer can be bound to it.
 */
using System;
using UnityEngine;

public class ConditionVisibleAttribute : PropertyAttribute
{
    public ConditionVisibleAttribute(string fieldName, string value)
    {
    }
}

public class DatabaseEntryFilterAttribute : PropertyAttribute
{
    public DatabaseEntryFilterAttribute()
    {
    }

    public DatabaseEntryFilterAttribute(string category)
    {
    }
}

public class TypeSerialisedFilterAttribute : PropertyAttribute
{
    public TypeSerialisedFilterAttribute(Type baseType, bool flag = true)
    {
    }
}

public class VectorPositionerAttribute : PropertyAttribute
{
}
