using UnityEngine;

/// <summary>
/// Page-indicator dot: its mark shows when the page is the current one.
/// </summary>
public class SpriteToggle : MonoBehaviour
{
    [SerializeField]
    GameObject activeMark;

    public bool active
    {
        set { activeMark.SetActive(value); }
    }
}
