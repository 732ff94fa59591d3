/*
 * Shows the player's active board quests as a list of orders, with a detail panel for the selected
 * one. Opening the window runs Refresh, which fills one row per quest with a short delay between
 * rows and then selects an order. Selecting a quest that is still waiting shows its countdown bar.
 * Selecting an available quest fades the details out, refills them, and binds the send and delete
 * actions that the buttons run. Every method works from the live quest list and the shared
 * `selected` index, and static events report selection, sending, rejection and the end of loading.
 */
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tools;

public class UIOrdersInterface : WindowBase {
    [SerializeField] Button closeButton;
    [SerializeField] Button deleteButton;
    [SerializeField] Button sendButton;
    [SerializeField] GUIList orderList;

    #region Description

    [Header("Description")] [SerializeField]
    TweenAlpha tweenAlpha;

    [SerializeField] Text titleLabel;
    [SerializeField] GUIList requiredItemsList;
    [SerializeField] Text[] rewardLabels;
    [SerializeField] Image[] rewardIcons;

    #endregion
    
    [SerializeField] UIQuestProgressBar progressBar;
    [SerializeField] GameObject detailPanel;

    public static event System.Action<QuestReward[]> OnGotReward;
    public static event System.Action<QuestInfo> OnSelected;
    public static event System.Action<QuestInfo> OnSend;
    public static event System.Action<QuestInfo> OnReject;
    public static event System.Action OnAllItemsLoad;

    static UIOrdersInterface instance;
    /// <summary>
    /// Reads the `selected` index from the window registered with GUIManager, not from the static
    /// instance field. Returns null when nothing is selected (-1) or the index is out of range.
    /// </summary>
    public static QuestInfo Selected {
        get {
            var index = GUIManager.Instanse.GetWindow<UIOrdersInterface>().selected;
            return questList.IsInRange(index) ? questList[index] : null;
        }
    }

    /// <summary>
    /// IndexOf gives -1 for a quest that is not listed, and Select(int) then falls back to
    /// CurrentOrder.
    /// </summary>
    public static void Select(QuestInfo _quest) {
        var wnd = GUIManager.Instanse.GetWindow<UIOrdersInterface>();
        wnd.Select(questList.IndexOf(_quest));
    }

    /// <summary>
    /// Searches from the last row to the first and pairs row i with quest i. This relies on rows
    /// and quests sharing one order, which Refresh sets up.
    /// </summary>
    public UIOrderItem GetQuestObject(QuestInfo _quest) {
        for (var i = orderList.count - 1; i >= 0; i--) {
            var quest = questList.Get(i);
            if (quest != null && quest == _quest) 
                return (UIOrderItem) orderList[i];
        }
        return null;
    }

    /// <summary>
    /// With `_availableOnly` false, returns the first row and quest if any row exists. Otherwise
    /// returns the ready quest nearest the end of the list. The clamp caps the quest index at the
    /// last quest.
    /// </summary>
    public QuestItem GetQuestObject(bool _availableOnly = true) {
        if (!_availableOnly) {
            if (orderList.count > 0)
                return new QuestItem((UIOrderItem)orderList[0], questList[0]);
        } else {
            for (var i = orderList.count - 1; i >= 0; i--) {
                var quest = questList[Mathf.Clamp(i, 0, questList.Count - 1)];
                if (quest.ready) {
                    return new QuestItem((UIOrderItem)orderList[i], quest);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Pairs a row's view with its quest so that callers get both from one lookup.
    /// </summary>
    public class QuestItem {
        public UIOrderItem Item;
        public QuestInfo Quest;

        public QuestItem(UIOrderItem _item, QuestInfo _info) {
            Item = _item;
            Quest = _info;
        }
    }

    /// <summary>
    /// Both properties read through Player.Current on every access, so they follow whichever player
    /// is current.
    /// </summary>
    static QuestManagerBoard questManager {
        get { return Player.Current.BoardQuests; }
    }

    static List<QuestInfo> questList {
        get { return questManager.ActiveQuests; }
    }

    /// <summary>
    /// Index into questList of the order being shown, or -1 when none is shown. It is written by
    /// Select, ShowTimer, OnQuestNew and the delete action.
    /// </summary>
    int selected = -1;
    delegate void EventHandler();
    /// <summary>
    /// ShowQuestInfo binds these for the displayed quest and Select clears them. Between a new
    /// selection and the end of its fade, the buttons therefore have no order action to run.
    /// </summary>
    EventHandler onSendOrder;
    EventHandler onDeleteOrder;

    protected override void Awake() {
        base.Awake();
        instance = this;

        closeButton.onClick.AddListener(Close);
        // Raises OnReject for the selected quest even when no delete action is bound, then runs
        // the action if there is one.
        deleteButton.onClick.AddListener(() => {
            OnReject.Execute(questList.Get(selected));
            if (onDeleteOrder != null) onDeleteOrder();
        });

        // When transport is ready, OnSend is raised only if an order is bound. When it is busy, a
        // message is shown and the window waits for the airplane to return. Removing the handler
        // before adding it keeps repeated clicks from subscribing twice.
        sendButton.onClick.AddListener(() => {
            if (questManager.isReady) {
                if (onSendOrder != null) {
                    OnSend.Execute(questList.Get(selected));
                    onSendOrder();
                }
            } else {
                var info = SoaringText.instance;
                info.Init(Language.Get("Plane_busy"));
                Airplane.instance.onReturn -= OnButtonReactivate;
                Airplane.instance.onReturn += OnButtonReactivate;
            }
        });
        tweenAlpha.duration = 0.2f;

    }

    /// <summary>
    /// Replaces the busy message with the ready message once the airplane returns. OnHide removes
    /// this handler.
    /// </summary>
    void OnButtonReactivate()
    {
        var info = SoaringText.instance;
        info.Hide();
        info.Init(Language.Get("Plane_ready"));

    }

    /// <summary>
    /// Below the appear level, only the level notice is shown. When DropPendingReward returns true
    /// the window also stays closed. Otherwise the list is rebuilt and the best order is
    /// auto-selected.
    /// </summary>
    public override void Open() {
        var appearLevel = Player.Current.BoardQuests.appearLevel;
        if (Player.Current.level < appearLevel) {
            SoaringText.instance.Init(appearLevel);
            return;
        }
        if (!questManager.DropPendingReward()) {
            orderList.RestoreOrder();
            instance.gameObject.SetActive(true);
            instance.StartCoroutine(Refresh(-1));
            base.Open();
        }
    }

    /// <summary>
    /// The subscription to new quests lasts only while the window is shown, because OnHide removes
    /// it.
    /// </summary>
    public override void OnShow() {
        tweenAlpha.onFinished = null;
        tweenAlpha.PlayForward();
        tweenAlpha.ResetToBeginning();
        questManager.OnQuestNew += OnQuestNew;
    }

    public override void OnHide() {
        questManager.OnQuestNew -= OnQuestNew;
        Airplane.instance.onReturn -= OnButtonReactivate;

    }

    /// <summary>
    /// Clearing `selected` first keeps ShowTimer from ignoring the new quest when it lands on the
    /// old index.
    /// </summary>
    void OnQuestNew(QuestInfo newQuest) {
        selected = -1;
        var index = questList.IndexOf(newQuest);
        StartCoroutine(Refresh(index));
    }

    /// <summary>
    /// isLoading stays true until every row is filled. The delay per row is AnimationTime divided
    /// by the quest count: with 1 s and 4 quests, each row waits 0.25 s. With no quests the loop
    /// does not run, so there is no division by zero.
    /// </summary>
    IEnumerator Refresh(int pSelect = -1) {
        isLoading = true;
        orderList.Clear(questList.Count);
        for (var i = 0; i < questList.Count; i++) {
            UIOrderItem item = (UIOrderItem)orderList.getElement(i);
            var quest = questList.Get(i);
            
            // A quest with time of zero or less counts as available and shows its rewards with
            // Select as the click handler. Other quests show a "Quest" placeholder that opens the
            // timer.
            var active = ( quest != null && quest.time <= 0);
            if (active)
                item.Set(active, string.Empty, quest.rewards, Select, quest.ready);
            else 
                item.Set(active, "Quest", null, ShowTimer);
            
            yield return new WaitForSeconds(AnimationTime / questList.Count);
        }
        LoadAll();
        Select(pSelect);
    }

    void LoadAll() {
        isLoading = false;
        OnAllItemsLoad.Execute();
    }

    /// <summary>
    /// Turns on the animation only for the row at `index` and turns it off on every other row.
    /// </summary>
    void SetAnimation(int index) {
        for (var i = 0; i < orderList.count; i++) {
            ((UIOrderItem)orderList[i]).SetAnimation(i == index);
        }
        orderList.RestoreOrder();
    }


    /// <summary>
    /// A repeat click on the row already shown is ignored. The Airplane object and the REFRESH tag
    /// are passed on to the countdown bar.
    /// </summary>
    void ShowTimer(int index) {
        if (index == selected && index != -1) 
            return;
        selected = index;
        var quest = questList[index];
        
        progressBar.Active = true;
        detailPanel.SetActive(false);
        progressBar.Init(quest, index, Airplane.instance.gameObject, StatisticTag.REFRESH);
    }

    /// <summary>
    /// Returns the index of the first quest that is ready with time of zero or less, or 0 when
    /// there is none. That 0 is returned even for an empty list, which Select's range check then
    /// rejects.
    /// </summary>
    int CurrentOrder() {
        var index = 0;
        foreach (var quest in questList) {
            if (quest.ready && quest.time <= 0) {
                index = questList.IndexOf(quest);
                return index;
            }
        }
        return index;
    }

    /// <summary>
    /// Clearing the bound actions before the fade keeps the buttons from acting on the previous
    /// order. The details are filled only when the reverse fade finishes, and ShowQuestInfo then
    /// fades them back in.
    /// </summary>
    void Select(int index) {
        if (index < 0) {
            index = CurrentOrder();
        }

        if (!questList.IsInRange(index)) {
            return;
        }
        
        if (questList[index].time > 0) {
            ShowTimer(index);
            return;
        }

        selected = index;
        onSendOrder = onDeleteOrder = null;
        progressBar.Active = false;
        detailPanel.SetActive(true);

        SetAnimation(index);
        
        tweenAlpha.onFinished = new List<EventDelegate>() { new EventDelegate(() => {
            ShowQuestInfo(index);
        }) };
        tweenAlpha.PlayReverse();
    }

    /// <summary>
    /// The captured `quest` keeps both actions tied to this order, even if the selection moves
    /// later.
    /// </summary>
    void ShowQuestInfo(int index) {
        if (index == -1) return;
        var quest = questList[index];
        OnSelected.Execute(quest);
        titleLabel.text = questManager.GetQuestName(quest).Localize();
        GUIManager.SetupRewardList(rewardLabels, rewardIcons, quest.rewards);
        requiredItemsList.Clear(0);
        for (var i = 0; i < quest.tasks.Count; i++) {
            var task = quest.tasks[i];
            var item = DataManager.items[task.itemID];
            var taskItem = (UIOrderTaskItem)requiredItemsList.getElement(i);
            taskItem.Set(i, task.itemID, Player.Current.Items.ItemCount(task.itemID), task.itemCount, item.icon);
        }
        onSendOrder = () => {
            // Readiness is checked again at click time. After a successful payment the airplane is
            // sent, the quest is completed and the window closes.
            if (!questManager.isReady) return;
            Payment.Pay(quest.tasks, StatisticTag.Boat, () => {
                Airplane.instance.Send(questManager.OnTransportArrive);
                questManager.complete(quest);
                Close();
            }, null, Airplane.instance.gameObject);
        };
        // Skippable quests go through tryReject and all others through forceReject. `selected` is
        // reset so that Select re-evaluates the same position, and Refresh then rebuilds the rows.
        onDeleteOrder = () => {
            if (quest.IsSkipable)
                questManager.tryReject(quest);
            else
                questManager.forceReject(quest);
            selected = -1;
            Select(questList.IndexOf(quest));
            StartCoroutine(Refresh());
        };
        tweenAlpha.PlayForward();
    }
}
