using Mimenia.SDK.Items;
using UnityEngine;

/// <summary>
/// A Spine-animated person on the map.
/// </summary>
public class SpinePerson : MonoBehaviour
{
}

/// <summary>
/// The banner of a local-sell stand, activated by dropping an order on it.
/// </summary>
public class LocalSell_StandActivateBarnerScript : MonoBehaviour
{
    public int speedMultiplier;
    public GameObject Banner;

    public void Activate()
    {
        Banner.SetActive(true);
    }
}

/// <summary>
/// The order shown on a showcase slot.
/// </summary>
public class ReicpeShowcaseScript : MonoBehaviour
{
    public ItemCraftData Data;
}

namespace Mimenia.SDK.Characters
{
    /// <summary>
    /// Marks the namespace (imported by the enemy-village windows).
    /// </summary>
    static class NamespaceMarker
    {
    }
}
