/*
 * Keeps a text showing the player's count of the item whose id is ItemDatabase.instance.expId.
 * Awake subscribes to the player's items, Start writes the first count, and each update for that
 * id waits animationTime and then rereads the count and raises the static OnAnimationEnd with the
 * changed item. Updates for other ids are ignored.
 */
using System;
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.UI;

public class UICountSlider : MonoBehaviour
{
    public static event Action<Item> OnAnimationEnd;

    [SerializeField]
    Text countText;

    [SerializeField]
    float animationTime = 0.5f;

    PlayerItems items;

    void Awake()
    {
        items = Player.Current.Items;
        items.ItemsUpdatedEvent += OnItemsUpdated;
    }

    void Start()
    {
        // Start runs after Awake, so items is already set here.
        countText.text = items.ItemCount(ItemDatabase.instance.expId).ToString();
    }

    void OnDestroy()
    {
        // Unsubscribing stops the player's items from calling into this destroyed widget.
        if (items != null)
            items.ItemsUpdatedEvent -= OnItemsUpdated;
    }

    void OnItemsUpdated(int id, int count, StatisticTag tag)
    {
        if (id != ItemDatabase.instance.expId)
            return;

        // The player's items run it: the HUD may be hidden.
        items.StartCoroutine(Animate(new Item(id, count)));
    }

    IEnumerator Animate(Item item)
    {
        yield return new WaitForSeconds(animationTime);
        AnimationEnd(item);
    }

    void AnimationEnd(Item item)
    {
        // The total is read again rather than taken from item, so when several updates arrive
        // during the wait, each refresh shows the latest count.
        countText.text = items.ItemCount(item.id).ToString();
        if (OnAnimationEnd != null)
            OnAnimationEnd(item);
    }
}
