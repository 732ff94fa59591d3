/*
 * Hands out one shared UI material per MaterialType. Each is created on first request from the
 * shader named UI/ plus the enum name, such as UI/Grayscale, and the same material is returned on
 * every later call.
 */
using System.Collections.Generic;
using UnityEngine;

public enum MaterialType
{
    Grayscale
}

public static class Materials
{
    static readonly Dictionary<MaterialType, Material> loaded = new Dictionary<MaterialType, Material>();

    public static Material Get(MaterialType type)
    {
        Material material;
        if (!loaded.TryGetValue(type, out material))
        {
            material = new Material(Shader.Find("UI/" + type));
            material.name = type.ToString();
            loaded[type] = material;
        }
        return material;
    }
}
