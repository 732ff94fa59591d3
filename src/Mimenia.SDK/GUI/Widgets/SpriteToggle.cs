/*
 * A write-only flag that shows or hides the active mark object.
 */
using UnityEngine;

public class SpriteToggle : MonoBehaviour
{
    [SerializeField]
    GameObject activeMark;

    public bool active
    {
        set { activeMark.SetActive(value); }
    }
}
