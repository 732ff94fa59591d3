/*
 * Small view components: a stand whose Activate shows its banner object and a showcase that holds
 * a craft recipe; the remaining classes hold no code.
 */
using Mimenia.SDK.Items;
using UnityEngine;

public class SpinePerson : MonoBehaviour
{
}

public class LocalSell_StandActivateBarnerScript : MonoBehaviour
{
    public int speedMultiplier;
    public GameObject Banner;

    public void Activate()
    {
        Banner.SetActive(true);
    }
}

public class ReicpeShowcaseScript : MonoBehaviour
{
    public ItemCraftData Data;
}

namespace Mimenia.SDK.Characters
{
    static class NamespaceMarker
    {
    }
}
