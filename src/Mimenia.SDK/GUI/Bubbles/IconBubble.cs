/*
 * Button-style bubble that shows one sprite through its required SpriteRenderer.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class IconBubble : BubbleButton
{
    public void Set(Sprite icon)
    {
        GetComponent<SpriteRenderer>().sprite = icon;
    }
}
