/*
 * Shows one requirement of an order as have/need next to a sprite, coloured goodColor once have
 * reaches need.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOrderTaskItem : GUIItem
{
    [SerializeField]
    Image icon;

    [SerializeField]
    Text countText;

    public void Set(int index, int itemId, int have, int need, Sprite icon)
    {
        this.icon.sprite = icon;
        countText.text = have + "/" + need;
        // For example, have 3 and need 5 gives "3/5" in badColor, and have 5 turns it goodColor.
        countText.color = have >= need ? goodColor : badColor;
    }
}
