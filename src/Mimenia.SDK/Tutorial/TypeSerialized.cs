/*
 * Stores a type by its full name and resolves it on every read by searching each loaded assembly,
 * returning the first match or null.
 */
using System;

[Serializable]
public class TypeSerialized
{
    public string TypeName;

    public Type Type
    {
        get
        {
            if (string.IsNullOrEmpty(TypeName))
                return null;

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Assemblies are searched in the order they are returned, so if two assemblies
                // define the same name, the first one wins.
                var type = assembly.GetType(TypeName);
                if (type != null)
                    return type;
            }
            return null;
        }
    }

    public static implicit operator Type(TypeSerialized serialized)
    {
        return serialized == null ? null : serialized.Type;
    }
}
