/*
 * Factory window. Show opens it only when no drop is waiting, and Init starts RecieptInit, which
 * lays out the recipe items, waits AnimationTime, then TaskInit subscribes to the job queue events
 * and fills the TaskPanel. A recipe drag raises onReciepeDragStart, which records the start
 * position and runs DragHandlerRoutine to enlarge the next free slot while the button is held.
 * onReciepeDragEnd then queues the job, through payment, when the pointer moved over 20 px. OnShow
 * and OnHide add and remove these subscriptions, and the static instance set in OnShow backs Show
 * and GetItemObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine.Events;

public class FactoryInterface : WindowBase
{
    [SerializeField]
    private Button infoButton;
    [SerializeField]
    private Button speedUpButton;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private GroupLayoutPool recieptItems;
    [SerializeField]
    private TaskPanel taskPanel;
    [SerializeField]
    private Text currnetJobPriceText;
    [SerializeField]
    private Text currnetJobTimeText;
    [SerializeField]
    private GameObject arrowAnimator;
    private ComponentJobQueueData jobData;
    private EntityBase entityBase;

    /// <summary>
    /// Set in OnShow. GetItemObject returns null while it is unset.
    /// </summary>
    static FactoryInterface instance;
    int currentItemId = 0;
    bool startJob = false;
    /// <summary>
    /// Pointer position at drag start, compared against a 20 px threshold.
    /// </summary>
    Vector2 startPosition;

    public FactoryInterface() { }

    public static GameObject GetItemObject(ItemData _item)
    {
        if (instance == null)
            return null;

        var pool = instance.recieptItems;
        // A null item matches id -1.
        var itemId = _item != null ? _item.id : -1;
        var index = 0;
        while (true)
        {
            // Walks pool elements by index until getElement returns null, returning the first
            // whose ItemId matches.
            var elem = pool.getElement(index++, false, true);
            if (elem == null)
                break;

            var prefab = elem.GetComponent<DragItemPrefab>();
            if (prefab.ItemId == itemId)
                return elem.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Returns how many recipe items were shown. It stops right after the first item above the
    /// player's level, so that locked item appears but later ones do not. With levels 1, 3, 8, 9
    /// and player level 5 it shows three and returns 3.
    /// </summary>
    int InitReciept(List<ItemCraftData> reciept)
    {
        recieptItems.Clear();
        int index = 0;
        foreach (var item in reciept)
        {
            var reciept_component = recieptItems.getElement(index, true, true).GetComponent<DragItemPrefab>();
            reciept_component.transform.localRotation = new Quaternion(0, 0, 0, 0);
            reciept_component.Init(item.Item.id, entityBase.EntityData.Category);
            index++;
            if (item.Item.Data.Level > Player.Current.level)
                return index;
        }
        return index;
    }

    IEnumerator RecieptInit()
    {
        var settings = entityBase.EntityData.GetSettings<ComponentJobQueueSettings>();
        var count = InitReciept(settings.RecipeList);
        // More than two recipe items switches the grid to a vertical start axis.
        recieptItems.GetComponent<GridLayoutGroup>().startAxis = count > 2 ? GridLayoutGroup.Axis.Vertical : GridLayoutGroup.Axis.Horizontal;
        // The task panel is filled only after AnimationTime seconds.
        yield return new WaitForSeconds(AnimationTime);
        TaskInit();
    }

    void TaskInit()
    {
        jobData = entityBase.GetData<ComponentJobQueueData>();
        if (jobData.GetCurrentJob() != null)
        {
            currnetJobTimeText.text = Clocks.SecToTime(jobData.GetCurrentJob().Timer);
            currnetJobPriceText.text = GamePricing.SpeedUpPrice(jobData.GetCurrentJob()).ToString();
        }

        jobData.OnProduceUpdate += JobUpdate;
        jobData.OnProduceBegin += JobBegin;
        jobData.OnProduceFinish += JobFinish;
        jobData.OnQueueUpdate += Reload;
        taskPanel.Init(jobData);
        titleText.text = entityBase.EntityData.name.CapitalLocalize();
        // This also stops a DragHandlerRoutine that may be running.
        StopAllCoroutines();
    }

    public void Init(EntityBase entityBase)
    {
        this.entityBase = entityBase;

        // An unfinished RecieptInit for an earlier call is stopped before it can run TaskInit.
        StopAllCoroutines();

        StartCoroutine(RecieptInit());
    }

    void Reload()
    {
        taskPanel.Init(entityBase.GetData<ComponentJobQueueData>());
    }

    void ReciepeDragEnd()
    {
        // Movement of 20 px or less counts as a tap and adds no job.
        if (Vector2.Distance(startPosition, Input.mousePosition) > 20)
            OnRecieptEnter(currentItemId);
    }

    void ReciepeDragStart(int itemId)
    {
        startPosition = Input.mousePosition;
        currentItemId = itemId;
        StartCoroutine(DragHandlerRoutine(itemId));
    }

    IEnumerator DragHandlerRoutine(int itemId)
    {
        // Runs once per frame while the left button is held, enlarging the next slot past 20 px of
        // movement and shrinking it back below that.
        while (Input.GetMouseButton(0))
        {
            {
                if (taskPanel.nextSlot() != null)
                {
                    taskPanel.nextSlot().Scale(Vector2.Distance(startPosition, Input.mousePosition) > 20);
                }
            }

            yield return null;
        }

    }

    protected void DragHandle(GameObject _object, int _reciepeId)
    {
        EntityView view = _object.GetComponent<EntityView>();
        if (view != null)
        {
            // startJob is true only when the object's view is this factory's own view.
            startJob = entityBase.ViewObject == view;

            if (taskPanel.nextSlot() != null)
            {
                taskPanel.nextSlot().Scale(startJob && Vector2.Distance(startPosition, Input.mousePosition) > 20);
            }
        }
    }

    private void OnRecieptEnter(int id)
    {
        Queue<EntityJob> q = entityBase.GetData<ComponentJobQueueData>().GetJobs();
        // A job is accepted while the queue holds fewer than the slot count plus one, the extra
        // being the current job. With 3 slots, a queue of 3 accepts and a queue of 4 refuses.
        if (q == null || q.Count < entityBase.GetData<ComponentJobQueueData>().GetQueueSlots() + 1)
        {
            Payment.Pay(ItemDatabase.instance[id].GetRecipe(entityBase),
                Mimenia.SDK.Plugins.StatisticTag.RecipeCost,
                () => {
                    // The job is added only in the success callback of the payment.
                    AddJob(id);
                },
                null,
                entityBase.ViewGameObject);
        }
    }

    void AddJob(int id)
    {
        startJob = false;
        var data = entityBase.GetData<ComponentJobQueueData>();
        var job = data.AddJob(ItemDatabase.instance[id]);
        var currentJob = data.GetCurrentJob();
        // The timer and price labels change only when the new job became current, which means the
        // queue was empty.
        if (currentJob == job)
        {
            currnetJobTimeText.text = Clocks.SecToTime(currentJob.Timer);
            currnetJobPriceText.text = GamePricing.SpeedUpPrice(currentJob).ToString();
        }

        if (job != null)
            Reload();
    }

    void SpeedUp()
    {
        // A failed speed-up opens the gem bank.
        if (entityBase.GetData<ComponentJobQueueData>().SpeedUp())
            Reload();
        else
            UIBank.ShowGem();
    }

    void JobFinish(ComponentJobQueueData jobData, EntityJob currentJob)
    {
        taskPanel.Init(jobData);
        currnetJobTimeText.text = Clocks.SecToTime(currentJob.Timer);
        currnetJobPriceText.text = GamePricing.SpeedUpPrice(currentJob).ToString();
    }

    void JobBegin(ComponentJobQueueData jobData, EntityJob currentJob)
    {
        taskPanel.Init(jobData);
        currnetJobTimeText.text = Clocks.SecToTime(currentJob.Timer);
        currnetJobPriceText.text = GamePricing.SpeedUpPrice(currentJob).ToString();
    }

    void JobUpdate(ComponentJobQueueData jobData, EntityJob currentJob)
    {
        currnetJobTimeText.text = Clocks.SecToTime(currentJob.Timer);
        currnetJobPriceText.text = GamePricing.SpeedUpPrice(currentJob).ToString();
    }

    public void AddSlot()
    {
        // A failed slot purchase opens the gem bank.
        if (!jobData.SlotPurchase())
        {
            UIBank.ShowGem();
        }
    }

    void OnEnabled()
    {
    }

    void OnDisable()
    {
    }

    public override void ShowShadow()
    {
        WindowBackground.ShowTransparent(this);
    }

    public override void OnShow()
    {
        instance = this;
        speedUpButton.onClick.AddListener(SpeedUp);
        UIEventManager.onReciepeDragStart += ReciepeDragStart;
        UIEventManager.onReciepeDragEnd += ReciepeDragEnd;
    }

    public override void OnHide()
    {
        // Removing the SpeedUp listener added in OnShow keeps a reopened window from stacking
        // duplicates.
        speedUpButton.onClick.RemoveAllListeners();
        recieptItems.Clear();

        UIEventManager.onReciepeDragStart -= ReciepeDragStart;
        UIEventManager.onReciepeDragEnd -= ReciepeDragEnd;

        // jobData stays null when the window hides before TaskInit ran, so there are no job events
        // to remove.
        if (jobData == null)
            return;
        jobData.OnProduceUpdate -= JobUpdate;
        jobData.OnProduceBegin -= JobBegin;
        jobData.OnProduceFinish -= JobFinish;
        jobData.OnQueueUpdate -= Reload;
    }

    public static void Show(EntityBase entityBase)
    {
        // While the factory has a drop waiting, the window is not opened.
        if (!entityBase.GetData<ComponentJobQueueData>().GotDrop())
        {
            GUIManager.Instanse.GetWindow<FactoryInterface>().Open();
            instance.Init(entityBase);
        }
    }
}
