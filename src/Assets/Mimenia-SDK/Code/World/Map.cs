using Mimenia.SDK.Entities;
using UnityEngine;

/// <summary>
/// The navigation map; `a` turns true once the map's entities are loaded (walkers wait for it).
/// </summary>
public static class Map
{
    public static bool a;
}

/// <summary>
/// An entity's view on the map: its footprint (data.MapSize) and its tap (also sent as the "OnTap" message by bubble buttons).
/// </summary>
public class MapObject : MonoBehaviour
{
    public ComponentMapObjectData data;

    /// <summary>
    /// Makes sure the view has a collider of its footprint, so that it can be picked.
    /// </summary>
    public void RequestColliders()
    {
        if (GetComponentInChildren<Collider>() == null)
        {
            gameObject.AddComponent<BoxCollider>().size = data.MapSize;
        }
    }

    public void OnTap()
    {
        data.OnObjectSelect();
    }
}
