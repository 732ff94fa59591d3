/*
 * Window that shows the progress of an entity's job queue, with a title, a progress bar and a
 * speed-up button. Init opens it, hands the job data to the bar and closes the window through
 * JobFinish when the job completes. The static instance set in Awake lets the static Show,
 * HideTitle and CloseFeedBase methods reach the window. A secondary open shows the window and its
 * shadow without going through the base Open.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;
using Mimenia.SDK;
using Mimenia.SDK.Entities;

public class UIProgressInterface : WindowBase {
    [SerializeField] Text titleText;
    [SerializeField] UIProgressbar progressbar;
    [SerializeField] Button speedUpButton;

    static UIProgressInterface instance;
    ComponentJobQueueData jobData;

    /// <summary>
    /// Null data only logs, and data without a job returns without opening. The handler is removed
    /// from the previous data first, so only the current job closes the window. Farms are titled
    /// with the current job's item name and other entities with the entity name.
    /// </summary>
    public void Init(ComponentJobQueueData _jobData, bool secondary = false) {
        if (_jobData == null) {
            Debug.Log("Trying to init UIProgressInterface with null data");
            return;
        }
        if (!_jobData.GotJob())
            return;
        if (secondary)
            OpenSecondary();
        else
            Open();

        titleText.gameObject.SetActive(true);
        if (jobData != null)
            jobData.OnProduceFinish -= JobFinish;
        jobData = _jobData;
        jobData.OnProduceFinish += JobFinish;
        // Subscribe runs after Open, because OnShow clears any earlier bar subscription.
        progressbar.Subscribe(jobData);
        var data = _jobData.Entity.EntityData;
        titleText.text = data.Category == EntityCategory.Farm ? jobData.GetCurrentJob().AsItem.name.CapitalLocalize() : data.name.CapitalLocalize();
    }

    #region UIInterface

    public override void Open(EntityBase _entity) {
        Open();
        Init(_entity);
    }

    /// <summary>
    /// Runs the show steps only when the window is not already open, so a second call does nothing.
    /// </summary>
    void OpenSecondary() {
        if (!IsOpened) {
            gameObject.SetActive(true);
            BeforeShow();
            ShowShadow();
            OnShow();
            MarkOpened();
        }
    }

    public void Init(EntityBase entityBase) {
        Init(entityBase != null ? entityBase.GetData<ComponentJobQueueData>() : null);
    }

    void JobFinish(ComponentJobQueueData _componentJobQueueData, EntityJob _entityJob) {
        Close();
    }

    /// <summary>
    /// Detaches the bar and the job handler before hiding, so a closed window never reacts to job
    /// events.
    /// </summary>
    protected override void BeforeClose() {
        progressbar.Unsubscribe();
        if (jobData != null)
            jobData.OnProduceFinish -= JobFinish;
        MarkClosed();
        isClosing = false;
        gameObject.SetActive(false);
    }

    public static void HideTitle() {
        if (instance != null)
            instance.titleText.gameObject.SetActive(false);
    }

    #endregion

    public override void ShowShadow() {
        if (!_WindowssHelper.IsHideDarkBack(Settings))
            WindowBackground.ShowTransparent(this);
    }

    public static void Show(EntityBase entityBase) {
        instance.Init(entityBase);
    }

    public static void Show(ComponentJobQueueData _jobData, bool secondary = false) {
        instance.Init(_jobData, secondary);
    }

    /// <summary>
    /// The dark background is restored only when the settings allow it and a feed window exists but
    /// is not open.
    /// </summary>
    public override void Close() {
        BeforeClose();
        if (!_WindowssHelper.IsHideDarkBack(Settings) && UIFeedBase.CurrentFeedWindow != null && !UIFeedBase.CurrentFeedWindow.IsOpened) {
            WindowBackground.Show(false, this);
        }
        OnHide();
    }

    /// <summary>
    /// Performs only BeforeClose, without restoring the background or calling OnHide. It is skipped
    /// while a close is already in progress.
    /// </summary>
    public static void CloseFeedBase() {
        if (instance != null && !instance.isClosing) {
            instance.BeforeClose();
        }
    }

    protected override void Awake() {
        instance = this;
        base.Awake();
    }

    /// <summary>
    /// OnShow adds one speed-up listener and OnHide removes every listener, so listeners do not
    /// pile up across showings.
    /// </summary>
    public override void OnShow() {
        speedUpButton.onClick.AddListener(SpeedUp);
        progressbar.Unsubscribe();
    }

    public override void OnHide() {
        speedUpButton.onClick.RemoveAllListeners();
        progressbar.Unsubscribe();
    }

    /// <summary>
    /// CanSpeedUp does the speed-up itself. A false result opens the gem bank.
    /// </summary>
    void SpeedUp() {
        if (!progressbar.CanSpeedUp()) {
            UIBank.ShowGem();
        }
    }
}
