/*
 * The base class for feed windows. While a window is shown, starting a recipe drag runs a
 * coroutine that raycasts under the pointer every frame the left button is held and passes each
 * hit to the subclass's DragHandle. Init takes the target entities, subscribes to their job queues
 * and builds the UI. UpdateUI asks SetUIInfo for a basket sprite, a recipe list and a progress
 * target, fills the item pool, and closes when nothing is offered. Finishing production rebuilds
 * the UI without closing it.
 */
using System;
using System.Collections;
using CodeStage.AntiCheat.Detectors;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIFeedBase : WindowBase
{
    /// <summary>
    /// Filled by SetUIInfo; a null field makes UpdateUI skip that part.
    /// </summary>
    protected class FeedUIResult
    {
        [CanBeNull] public Sprite HarvestSprite;
        [CanBeNull] public System.Collections.Generic.List<ItemCraftData> Receipes;

        [CanBeNull]
        public ComponentJobQueueData ProgressbarTarget;
    }

    public enum ItemCount
    {
        One = 1,
        Two = 2
    }

    [SerializeField]
    GroupLayoutPool recieptItems;

    public GroupLayoutPool getRecieptItems
    {
        get { return recieptItems; }
    }

    [SerializeField] protected GameObject bigBgGameObject;
    [SerializeField] GameObject smallBgGameObject;
    [SerializeField] GameObject arrowAnimator;

    protected abstract void DragHandle(GameObject _mouseObject, int _reciepeId);

    protected abstract void SetUIInfo(ref FeedUIResult _info);

    /// <summary>
    /// Entities already handled in the current drag; cleared at each drag start and filled by
    /// subclasses through AddInCollectedItem.
    /// </summary>
    readonly System.Collections.Generic.List<EntityBase> CollectedItem = new System.Collections.Generic.List<EntityBase>();

    /// <summary>
    /// Set in OnShow and cleared in OnHide, so GetItemObject returns null while no feed window is
    /// shown.
    /// </summary>
    public static UIFeedBase CurrentFeedWindow;

    protected EntityBase[] targets;

    protected ComponentJobQueueData[] targetJobs { get; private set; }

    protected ComponentJobQueueData targetJob { get { return targetJobs == null || targetJobs.Length == 0 ? null : targetJobs[0]; } }

    protected EntityBase target
    {
        get { return targets == null || targets.Length == 0 ? null : targets[0]; }
        // Setting replaces the whole array with one entry, so a null value gives an array holding
        // null, not an empty array.
        set { targets = new EntityBase[] { value }; }
    }

    public static GameObject GetItemObject([CanBeNull] ItemData _item)
    {
        if (CurrentFeedWindow == null)
        {
            return null;
        }

        var pool = CurrentFeedWindow.recieptItems;

        // A null item searches for id -1.
        var itemId = _item != null ? _item.id : -1;

        var i = 0;
        // Walks pool elements from index 0 until getElement returns null and returns the first
        // element whose DragItemPrefab has the id.
        for (; ; )
        {
            var element = pool.getElement(i++);
            if (element == null)
            {
                break;
            }

            var dragItem = element.GetComponent<DragItemPrefab>();
            if (dragItem.ItemId == itemId)
            {
                return element.gameObject;
            }
        }

        return null;
    }

    protected void SetAxis(bool vertical)
    {
        recieptItems.GetComponent<GridLayoutGroup>().startAxis = vertical ? GridLayoutGroup.Axis.Vertical : GridLayoutGroup.Axis.Horizontal;
    }

    protected virtual void HidePanelAndItems()
    {
        HidePanel();
        arrowAnimator.SetActive(false);
        var dragItems = GetComponentsInChildren<DragItemPrefab>();
        foreach (DragItemPrefab dragItem in dragItems)
        {
            // Items not being dragged are hidden. A dragged item stays visible but loses its
            // background.
            if (!dragItem.isDrug)
            {
                dragItem.gameObject.SetActive(false);
            }
            else
            {
                dragItem.ActiveBG(false);
            }
        }
    }

    protected void ShowPanel(bool showBig)
    {
        // Both backgrounds are hidden first so only one shows. If the big one is wanted but not
        // set, the small one is used instead.
        HidePanel();
        arrowAnimator.SetActive(true);
        if (showBig && bigBgGameObject != null)
        {
            bigBgGameObject.SetActive(true);
        }
        else if (smallBgGameObject != null)
        {
            smallBgGameObject.SetActive(true);
        }
    }

    protected void HidePanel()
    {
        if (smallBgGameObject != null)
        {
            smallBgGameObject.SetActive(false);
        }
        if (bigBgGameObject != null)
        {
            bigBgGameObject.SetActive(false);
        }
    }

    protected bool IsInCollectedItem(EntityBase entity)
    {
        return CollectedItem.Contains(entity);
    }
    protected void AddInCollectedItem(EntityBase addedEntity)
    {
        CollectedItem.AddOnce(addedEntity);
    }

    protected void ReciepeDragStart(int _reciepeId)
    {
        // Clearing here makes each drag start with no entities handled.
        CollectedItem.Clear();
        StartCoroutine(DragHandlerRoutine(_reciepeId));
    }

    protected virtual bool UseMultiraycast()
    {
        return false;
    }

    IEnumerator DragHandlerRoutine(int _reciepeId)
    {
        if (UseMultiraycast()) // для того что бы пройти сквозь панель на поля, так как они коллайдеры .Raycast их не видит
        {
            // Runs until the left button is released; nothing else stops this loop.
            while (Input.GetMouseButton(0))
            {
                var hitObjects = GameCamera.instance.GetScreenPointObjects();
                // Hits are passed to DragHandle from last to first.
                for (int i = hitObjects.Length - 1; i >= 0; i--)
                {
                    DragHandle(hitObjects[i], _reciepeId);
                }

                yield return null;
            }
        }
        else
        {
            while (Input.GetMouseButton(0))
            {
                var hitObject = GameCamera.instance.GetScreenPointObject();
                if (hitObject != null)
                {
                    DragHandle(hitObject, _reciepeId);
                }

                yield return null;
            }
        }
    }

    protected virtual void ReciepeDragEnd()
    {
        Close();
    }

    public static Vector3[] GetPosition(ItemCount count)
    {
        switch (count)
        {
            case ItemCount.One:
                return new Vector3[] { new Vector3(45, 5, 0) };

            default:
                // Any value other than One, including Two, gives two positions.
                return new Vector3[] { new Vector3(40, 45, 0), new Vector3(0, -60) };
        }
    }

    /// <summary>
    /// Subclasses may override this to set several targets.
    /// </summary>
    protected virtual void SetTargets(EntityBase _entity)
    {
        target = _entity;
    }

    public void Init(EntityBase _entity)
    {
        // Drops the previous targets' queue subscriptions first, so calling Init again never
        // subscribes twice.
        Unsubscribe();
        if (_entity == null)
        {
            Close();
            return;
        }

        SetTargets(_entity);

        if (targets == null)
        {
            Close();
            return;
        }

        // Queues line up with targets by index. An entity without a queue leaves null, which is
        // skipped here and in Unsubscribe.
        targetJobs = new ComponentJobQueueData[targets.Length];
        for (int i = targets.Length - 1; i >= 0; i--)
        {
            targetJobs[i] = targets[i].GetData<ComponentJobQueueData>();
        }

        foreach (var queue in targetJobs)
        {
            if (queue == null)
            {
                continue;
            }

            queue.OnProduceBegin += OnProduceBegin;
            queue.OnProduceFinish += OnProduceEnd;
        }

        UpdateUI();
    }

    void OnProduceBegin(ComponentJobQueueData _componentJobQueueData, EntityJob _entityJob)
    {
    }

    void OnProduceEnd(ComponentJobQueueData _componentJobQueueData, EntityJob _entityJob)
    {
        // Passing true keeps the window open even if the subclass now offers nothing.
        UpdateUI(true);
    }

    protected virtual void UpdateUI(bool _noclose = false)
    {
        recieptItems.Clear();

        var info = new FeedUIResult();
        SetUIInfo(ref info);

        if (info.HarvestSprite != null)
        {
            InitBasket(info.HarvestSprite);
        }

        if (info.Receipes != null)
        {
            InitReciept(info.Receipes);
        }

        if (!_noclose && info.HarvestSprite == null && info.Receipes == null)
        {
            Close();
        }

        if (info.ProgressbarTarget != null)
        {
            var progressbar = GetElement<UIProgressInterface>();

            // While this window is open, the progress bar opens as a secondary popup, and its own
            // settings are restored right after.
            if (IsOpened)
            {
                var settings = progressbar.Settings;
                progressbar.Settings = settings | WindowSettings.Popup | WindowSettings.Secondary;
                progressbar.Open(info.ProgressbarTarget.Entity);

                progressbar.Settings = settings;
            }
            else
            {
                progressbar.Open(info.ProgressbarTarget.Entity);
            }
        }
    }

    protected virtual void InitReciept(System.Collections.Generic.List<ItemCraftData> _reciept)
    {
        // Recipes start at pool index 1, because InitBasket uses index 0.
        var index = 1;

        // Sorts in place, so the list from SetUIInfo is reordered.
        _reciept.Sort();

        foreach (var receipt in _reciept)
        {
            var components = receipt.Components;
            var sowItem = recieptItems.getElement(index, true, true).GetComponent<SowItemPrefab>();

            // Shows the first component's id, or the recipe's own item id when it has no
            // components.
            sowItem.Init(components.Count == 0 ? receipt.Item.id : components[0].id, receipt.Item.id, target);
            sowItem.transform.localPosition = GetPosition(ItemCount.One)[0];
            index++;
        }
    }

    protected virtual void InitBasket(Sprite _spr)
    {
        var sowItem = recieptItems.getElement(0, true, true).GetComponent<SowItemPrefab>();
        sowItem.transform.localPosition = GetPosition(ItemCount.One)[0];
        var category = target.EntityData.Category;
        
        sowItem.Init(_spr, category);
    }

    void Unsubscribe()
    {
        // Returns early if no Init has set targets yet.
        if (targets == null)
        {
            return;
        }

        foreach (var queue in targetJobs)
        {
            if (queue == null)
            {
                continue;
            }

            queue.OnProduceBegin -= OnProduceBegin;
            queue.OnProduceFinish -= OnProduceEnd;
        }
    }

    public virtual void Close()
    {
        base.Close();
        // After the base close, items not being dragged are hidden and a dragged one gets its drag
        // ended with a null event.
        var dragItems = GetComponentsInChildren<DragItemPrefab>();
        foreach (DragItemPrefab dragItem in dragItems)
        {
            if (!dragItem.isDrug)
            {
                dragItem.gameObject.SetActive(false);
            }
            else
            {
                dragItem.OnEndDrag(null);
            }
        }
    }
    public virtual void Open()
    {
        base.Open();
    }

    public override void ShowShadow()
    {
        WindowBackground.ShowTransparent(this);
    }

    public override void OnShow()
    {
        CurrentFeedWindow = this;

        // Drag events are subscribed only while the window is shown. OnHide removes them along
        // with the queue subscriptions.
        UIEventManager.onReciepeDragStart += ReciepeDragStart;
        UIEventManager.onReciepeDragEnd += ReciepeDragEnd;
    }
    public override void OnHide()
    {
        CurrentFeedWindow = null;

        UIEventManager.onReciepeDragStart -= ReciepeDragStart;
        UIEventManager.onReciepeDragEnd -= ReciepeDragEnd;
        Unsubscribe();
    }
}
