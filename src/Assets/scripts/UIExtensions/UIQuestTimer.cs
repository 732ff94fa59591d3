/*
 * Counts down to the boat quests' return time and can also show the gem price to skip the wait.
 * Setting Active to true redraws the timer at once and starts a once-a-second update. Setting it
 * to false stops the updates.
 */
using System.Collections;
using System;
using Mimenia.SDK;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class UIQuestTimer : MonoBehaviour
{
    [SerializeField]
    Text timeText;
    [SerializeField]
    Text gemCount;

    public bool Active
    {
        set
        {
            if (value)
            {
                Init();
                StopAllCoroutines();
                StartCoroutine(UpdateProgress());
            }
            else
            {
                StopAllCoroutines();
            }
        }
    }

    long delta;
    public void Init()
    {
        SetProgress(Player.Current.BoatQuests.ReturnTime);
        // gemCount is optional, and the price is shown only when it is assigned.
        if (gemCount != null)
            gemCount.text = GamePricing.SpeedUpPrice(Player.Current.BoatQuests.ReturnTime - Clocks.time).ToString();
    }

    void SetProgress(long _seconds)
    {
        delta = _seconds - Clocks.time;

        // Math.Abs makes a return time in the past show as a positive duration.
        timeText.text = Math.Abs(delta).SecToTime();

        if (gemCount != null)
            gemCount.text = GamePricing.SpeedUpPrice(Player.Current.BoatQuests.ReturnTime - Clocks.time).ToString();
    }

    IEnumerator UpdateProgress() {
        // Ends when delta reaches zero or below, leaving the last drawn value on screen.
        while (delta > 0) {
            yield return new WaitForSeconds(1);
            SetProgress(Math.Abs(Player.Current.BoatQuests.ReturnTime));
        }
    }
}
