/*
 * Row for one required item. It shows owned/needed counts and offers a buy button only when the
 * player is short.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.UI;

public class BuyItemPrefab : MonoBehaviour
{
    [SerializeField]
    Image image;

    [SerializeField]
    Text countText;

    [SerializeField]
    Button buyButton;

    public void Init(Item item, Action onBought, GameObject storage, StatisticTag tag)
    {
        int have = Player.Current.Items.ItemCount(item.id);
        int need = (int)item.Count;

        image.sprite = item.Data.icon;
        // Example: holding 3 of 5 needed shows "3/5" and the buy button.
        countText.text = have + "/" + need;
        buyButton.gameObject.SetActive(have < need);
        // Removing old listeners stops repeated Init calls from stacking several purchases on one
        // click.
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(() => Payment.PurchaseShortage(new List<Item> { item }, tag, onBought, null, storage));
    }
}
