/*
 * One slot of a factory's job queue display, in one of three states: locked with a purchase price,
 * open and empty, or showing a job's icon. Icon enlargement runs through a scale tween. The max
 * flag makes repeated calls in the same direction do nothing, so the tween is not restarted.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.Entities;

public class TaskItem : MonoBehaviour
{
    [SerializeField]
    private Text emptyText;
    [SerializeField]
    private Text buttonText;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Button speedUpButton;
    [SerializeField]
    private TweenScale iconScaleTweener;

    /// <summary>
    /// Tracks whether the icon is currently enlarged.
    /// </summary>
    bool max = false;

    public bool open = true;
    
    bool empty = true;
    public EntityJob CurrentJob { get; private set; }

    public void OpenSlot(bool active, int price = 0)
    {
        // The slot stays visible when it is open or purchasable. A locked slot with price 0 is
        // hidden.
        gameObject.SetActive(active || price > 0);
        open = active;
        if (speedUpButton!=null)
        {
            // Old click listeners are cleared, and none are added here.
            speedUpButton.onClick.RemoveAllListeners();
            // The price button appears only for a locked slot with a positive price.
            speedUpButton.transform.parent.gameObject.SetActive(!active && price > 0);
            buttonText.text = price.ToString();
        }
        emptyText.gameObject.SetActive(active);
    }

    public bool Empty
    {
        set {
            // Setting Empty either way drops CurrentJob, which is why InitCurrentJob sets Empty
            // before assigning the job.
            CurrentJob = null;
            empty = value;
            emptyText.gameObject.SetActive(value);
            image.transform.parent.gameObject.SetActive(!value);
        }
        get
        {
            return empty;
        }
    }

    public void Clear()
    {
        // Hides the icon without touching the empty flag.
        image.transform.parent.gameObject.SetActive(false);
    }

    public void InitCurrentJob(EntityJob currentJob)
    {
        Empty = false;
        CurrentJob = currentJob;
        image.sprite = ItemDatabase.instance[currentJob.ID].icon;
        // Shrinks an icon left enlarged by drag highlighting.
        MinIcon();
    }

    public void InitNextJobs(int id)
    {
        Empty = false;
        image.sprite = ItemDatabase.instance[id].icon;
        MinIcon();
    }
    
    void OnEnable()
    {

        ScaleTweenerSettings();
    }



    public void Scale(bool scale)
    {
        if (scale)
            MaximazeIcon();
        else
            MinIcon();
    }

    protected void MaximazeIcon()
    {
        if (max)
            return;

        max = true;
        iconScaleTweener.PlayForward();
    }

    protected void MinIcon()
    {
        if (!max)
            return;

        max = false;
        iconScaleTweener.PlayReverse();
    }

    void ScaleTweenerSettings()
    {
        // Each enable resets the tween to scale from 1 to 1.2 over 0.15 s, starting unenlarged.
        max = false;
        iconScaleTweener.method = UITweener.Method.EaseInOut;
        iconScaleTweener.duration = 0.15f;
        iconScaleTweener.from = Vector3.one;
        iconScaleTweener.to = Vector3.one * 1.2f;
        iconScaleTweener.ResetToBeginning();
        iconScaleTweener.PlayReverse();
    }
}
