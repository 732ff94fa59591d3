/*
 * A bubble that shows a quest task's item as owned/needed, colored and animated by whether the
 * player has enough. While enabled and holding an item, it refreshes on the global item-update
 * event.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using UnityEngine;
using UnityEngine.UI;

public class BoatBubble : GUIItem
{
    public Text CountText;
    public Image ItemImage;
    public Animation MyAnimation;

    bool _enough;

    private Item _myItem;

    public bool Active
    {
        set { gameObject.SetActive(value); }
    }

    public void Init(System.Collections.Generic.List<QuestTask> tasks)
    {
        // An empty task list hides the bubble and drops the subscription.
        if (tasks.Count == 0)
        {
            Debug.LogError("Empty tasks");
            Active = false;
            _myItem = null;

            PlayerItems.ItemsUpdatedEventGlobal -= PlayerItemsOnItemsUpdatedEventGlobal;
            return;
        }

        Active = true;
        _myItem = tasks[0].Item;

        // Removing before adding keeps repeated Init calls to one subscription.
        PlayerItems.ItemsUpdatedEventGlobal -= PlayerItemsOnItemsUpdatedEventGlobal;
        PlayerItems.ItemsUpdatedEventGlobal += PlayerItemsOnItemsUpdatedEventGlobal;

        Init();
    }

    private void Init()
    {
        ItemImage.sprite = _myItem.Data.icon;

        var quantity = (int)_myItem.Count;
        var inMyPossession = Player.Current.Items.ItemCount(_myItem.id);

        // For example, needing 5 with 7 owned shows 7/5 in goodColor and plays ClickIcoAnim.
        _enough = quantity <= inMyPossession;

        CountText.color = _enough ? goodColor : badColor;
        CountText.text = inMyPossession + "/" + quantity;

        MyAnimation.Play(_enough ? "ClickIcoAnim" : "ClickIcoStop");
    }

    private void PlayerItemsOnItemsUpdatedEventGlobal(Player player, int pId, int pCount, StatisticTag pStatisticTag)
    {
        // With no item set, the handler unsubscribes itself.
        if (_myItem==null)
        {
            PlayerItems.ItemsUpdatedEventGlobal -= PlayerItemsOnItemsUpdatedEventGlobal;
            return;
        }

        if (gameObject.activeSelf && _myItem.id == pId)
        {
            Init();
        }
    }

    void OnEnable()
    {
        // Replays the last known state on re-enable without recounting items.
        MyAnimation.Play(_enough ? "ClickIcoAnim" : "ClickIcoStop");
        PlayerItems.ItemsUpdatedEventGlobal -= PlayerItemsOnItemsUpdatedEventGlobal;
        PlayerItems.ItemsUpdatedEventGlobal += PlayerItemsOnItemsUpdatedEventGlobal;
    }

    void OnDisable()
    {
        PlayerItems.ItemsUpdatedEventGlobal -= PlayerItemsOnItemsUpdatedEventGlobal;
    }
}
