/*
 * Fills one order entry: a localized label, the icon and count of the first reward, a ready mark,
 * and a click that reports the entry's index to onClick. SetAnimation only switches the selected
 * mark.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

public class UIOrderItem : GUIItem
{
    [SerializeField]
    Button button;

    [SerializeField]
    Text label;

    [SerializeField]
    Image rewardIcon;

    [SerializeField]
    Text rewardText;

    [SerializeField]
    GameObject readyMark;

    [SerializeField]
    GameObject selectedMark;

    public void Set(bool active, string label, List<Item> rewards, Action<int> onClick, bool ready = false)
    {
        // A null or empty label gives empty text and is not looked up.
        this.label.text = string.IsNullOrEmpty(label) ? string.Empty : label.Localize();

        // Only the first reward is shown. For example, when active is true and the first reward
        // has Count 50, the text reads 50. An inactive entry, or a null or empty list, hides both
        // reward widgets.
        bool showReward = active && rewards != null && rewards.Count > 0;
        rewardIcon.gameObject.SetActive(showReward);
        rewardText.gameObject.SetActive(showReward);
        if (showReward)
        {
            rewardIcon.sprite = rewards[0].Data.icon;
            rewardText.text = rewards[0].Count.ToString();
        }
        readyMark.SetActive(ready);

        button.onClick.RemoveAllListeners();
        // index is read when the button is clicked, not when Set runs, so the click reports the
        // entry's index at that moment.
        button.onClick.AddListener(() => onClick(index));
    }

    public void SetAnimation(bool selected)
    {
        selectedMark.SetActive(selected);
    }
}
