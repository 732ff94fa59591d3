using UnityEngine;

/// <summary>
/// Bubble showing one icon; a tap runs its onClick.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class IconBubble : BubbleButton
{
    public void Set(Sprite icon)
    {
        GetComponent<SpriteRenderer>().sprite = icon;
    }
}
