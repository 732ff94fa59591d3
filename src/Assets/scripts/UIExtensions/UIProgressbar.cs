/*
 * Shows a job's remaining time, the bar fill and the speed-up price. Subscribe attaches to the
 * begin, update and finish events and draws the current job at once. Unsubscribe detaches them,
 * and it also runs when the object is disabled. CanSpeedUp performs the speed-up and then selects
 * the next entity.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.Entities;
using Mimenia.SDK;
using Mimenia.SDK.Tools;

public class UIProgressbar : MonoBehaviour {
    [SerializeField] Text timeText;
    [SerializeField] Text priceText;
    [SerializeField] ExpSlider slider;
    ComponentJobQueueData jobData;
    /// <summary>
    /// Length in seconds of a full bar. It stays 60 until JobBegin sets it.
    /// </summary>
    int max = 60;

    public void SetMax(int _max) {
        max = _max;
    }

    public void SetProgress(int _seconds) {
        timeText.text = _seconds.SecToTime();
        // Fill is elapsed over total: with max 60 and 15 s left, it is 45/60 = 0.75.
        slider.value = (max - _seconds)/(float) max;
    }

    public void SetPrice(ComponentJobQueueData jobData = null) {
        // Without data the price shows "0".
        priceText.text = jobData == null? "0" : GamePricing.SpeedUpPrice(jobData.GetCurrentJob()).ToString();
    }

    public void Subscribe(ComponentJobQueueData _jobData) {
        // Unsubscribing first means the old data never keeps updating this bar. With null data the
        // bar stays detached.
        Unsubscribe();
        jobData = _jobData;
        if (jobData == null)
            return;
        jobData.OnProduceUpdate += JobUpdate;
        jobData.OnProduceBegin += JobBegin;
        jobData.OnProduceFinish += JobFinish;
        JobBegin(jobData, jobData.GetCurrentJob());
    }

    public void Unsubscribe() {
        if (jobData == null)
            return;
        jobData.OnProduceUpdate -= JobUpdate;
        jobData.OnProduceBegin -= JobBegin;
        jobData.OnProduceFinish -= JobFinish;
        jobData = null;
    }

    /// <summary>
    /// Shows zero time, a full bar and a price of 0.
    /// </summary>
    void JobFinish(ComponentJobQueueData _componentJobQueueData, EntityJob _entityJob) {
        SetProgress(0);
        SetPrice();
    }

    void JobBegin(ComponentJobQueueData _componentJobQueueData, EntityJob _entityJob) {
        // With no current job the display is left unchanged.
        if (_entityJob == null)
            return;
        // A job with ID 0 or above takes its length from the recipe in the item database. A
        // negative ID uses the job's own Length.
        SetMax(_entityJob.ID >= 0 ? ItemDatabase.instance[_entityJob.ID].GetRecipe(_componentJobQueueData).Time : _entityJob.Length);
        JobUpdate(_componentJobQueueData, _entityJob);
    }

    void JobUpdate(ComponentJobQueueData _componentJobQueueData, EntityJob _entityJob) {
        SetProgress(_entityJob.Timer);
        SetPrice(_componentJobQueueData);
    }

    /// <summary>
    /// Returns true without doing anything when no data is attached. Returns false when there is no
    /// job or SpeedUp fails. The next entity is looked up from the current job's ID before SpeedUp
    /// runs, and it is selected only after a successful speed-up.
    /// </summary>
    public bool CanSpeedUp() {
        if (jobData == null)
            return true;
        if (!jobData.GotJob())
            return false;
        var before = jobData.Entity;
        var next = before.GetNextByCategory(true, jobData.GetCurrentJob().ID);
        if (!jobData.SpeedUp())
            return false;
        if (next != null)
        {
            next.GetData<ComponentMapObjectData>().OnObjectSelect();
        }
        return true;
    }

    void OnDisable() {
        Unsubscribe();
    }

}
