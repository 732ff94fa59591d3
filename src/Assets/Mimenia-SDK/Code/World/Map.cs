/*
 * MapObject adds a BoxCollider sized by its data's MapSize, but only when neither it nor its
 * children have a collider, and it passes taps on to that data.
 */
using Mimenia.SDK.Entities;
using UnityEngine;

public static class Map
{
    public static bool a;
}

public class MapObject : MonoBehaviour
{
    public ComponentMapObjectData data;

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
