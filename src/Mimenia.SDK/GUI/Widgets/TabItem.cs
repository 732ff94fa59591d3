/*
 * Sets up one tab with its icon, skin, localized label and selected mark, and makes a click report
 * this tab's index to the given callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TabItem : MonoBehaviour
{
    [SerializeField]
    Image icon;

    [SerializeField]
    Image skin;

    [SerializeField]
    Text label;

    [SerializeField]
    Button button;

    [SerializeField]
    GameObject selectedMark;

    public void Init(Sprite icon, string name, Sprite skin, bool selected, int index, Action<int> onClick)
    {
        this.icon.sprite = icon;
        this.skin.sprite = skin;
        label.text = name.Localize();
        // Clearing first means a tab reused for another Init fires only the newest callback, not
        // every one it was ever given.
        button.onClick.RemoveAllListeners();
        // The index passed to this Init is captured, so a click reports that value.
        button.onClick.AddListener(() => onClick(index));
        Reset(selected, -1);
    }

    public void Reset(bool selected, int x)
    {
        selectedMark.SetActive(selected);
    }
}
