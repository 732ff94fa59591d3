/*
 * Countdown bar for a board quest that is still waiting. Init stores the quest, takes the full-bar
 * length from the regeneration time and restarts a coroutine that redraws the bar every second.
 * The speed-up button pays gems priced on the quest time and then asks the board to speed the
 * quest up.
 */
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class UIQuestProgressBar : MonoBehaviour {
    [SerializeField] Text timeText;
    [SerializeField] Text priceText;
    [SerializeField] ExpSlider slider;
    [SerializeField] Button speedUpButton;

    QuestInfo questInfo;
    float max;
    GameObject myObject;
    StatisticTag myTag;

    /// <summary>
    /// Toggles the parent object, so the whole container appears or disappears.
    /// </summary>
    public bool Active {
        set { transform.parent.gameObject.SetActive(value); }
    }

    int myIndex = -1;
    public void Init(QuestInfo _questInfo, int index, GameObject pObject, StatisticTag pStatisticTag) {
        myObject = pObject;
        myTag = pStatisticTag;
        max = Player.Current.BoardQuests.GetTastRegenTime;
        questInfo = _questInfo;
        myIndex = index;
        // Stopping the coroutines before the null check ends a stale countdown even when the quest
        // is cleared.
        StopAllCoroutines();
        if (questInfo == null) {
            return;
        }
        SetProgress(questInfo.time);
        speedUpButton.onClick.RemoveAllListeners();
        speedUpButton.onClick.AddListener(SpeedUp);
        StartCoroutine(UpdateProgress());
    }

    void SpeedUp() {
        // Quest time is a timestamp compared with Clocks.time. When it has already passed, the bar
        // is hidden instead of charging.
        if (questInfo != null && questInfo.time > Clocks.time) {
            Payment.Pay(new Mimenia.SDK.Items.Item(Player.Current.Items.Gems.id, GamePricing.SpeedUpPrice(QuestType.Highlighted, questInfo.time)), StatisticTag.SpeedUp, () => {
                Player.Current.BoardQuests.SpeedUpQuest(questInfo, myIndex);
            }, null, Airplane.instance.gameObject);
        }
        else {
            Active = false;
        }
    }

    long delta;
    void SetProgress(long _seconds) {
        // delta is the number of seconds left. With max 600 and delta 150, the fill is 450/600 =
        // 0.75.
        delta = _seconds - Clocks.time;
        timeText.text = delta.SecToTime();
        slider.value = (max - delta) / max;
        if (questInfo != null)
            priceText.text = GamePricing.SpeedUpPrice(QuestType.Highlighted, _seconds).ToString();
    }

    IEnumerator UpdateProgress() {
        // Tests the delta left by the last SetProgress, so the loop stops once the end time is
        // reached.
        while (delta > 0) {
            yield return new WaitForSeconds(1);
            SetProgress(questInfo.time);
        }
    }
}
