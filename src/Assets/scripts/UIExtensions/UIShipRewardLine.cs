/*
 * Fills one line with a task item's icon and count, next to the icon and count of the item it
 * earns.
 */
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;
using UnityEngine;
using UnityEngine.UI;

public class UIShipRewardLine : MonoBehaviour
{

    public Image TaskImage;
    public Text TaskCountText;
    public Image RewardImage;
    public Text RewardCountText;

    public void Init(Item task, Item reward) {
        TaskImage.sprite = task.Data.icon;
        TaskCountText.text = task.Count.ToString();
        RewardImage.sprite = reward.Data.icon;
        RewardCountText.text = reward.Count.ToString();
    }

}
