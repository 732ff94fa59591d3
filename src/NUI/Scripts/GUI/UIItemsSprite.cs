/*
 * List element that shows one sprite; UIQuestHint uses it for producer and recipe icons.
 */
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class UIItemsSprite : GUIItem
{
    public Image myImage;
  

    public void Init(Sprite sprite)
    {
        myImage.sprite = sprite;
    }
}
