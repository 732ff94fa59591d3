/*
 * Pays a price in items from the player's stock, and onSuccess runs if all of it can be removed.
 * If that fails and bank currency is short, the gem bank is shown and onFail runs. Otherwise, when
 * _buyShortage is set, the missing items are bought with gems and payment is tried once more.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;

public static class Payment
{
    const int CoinsPerGem = 10;

    public static void Pay(Item price, StatisticTag tag, Action onSuccess, Action onFail = null, GameObject gameObject = null, bool _buyShortage = false)
    {
        Pay(new List<Item> { price }, tag, onSuccess, onFail, gameObject, _buyShortage);
    }

    public static void Pay(ItemCraftData recipe, StatisticTag tag, Action onSuccess, Action onFail = null, GameObject gameObject = null, bool _buyShortage = false)
    {
        Pay(recipe.Components, tag, onSuccess, onFail, gameObject, _buyShortage);
    }

    public static void Pay(IEnumerable<Item> price, StatisticTag tag, Action onSuccess, Action onFail = null, GameObject gameObject = null, bool _buyShortage = false)
    {
        // Copied once, so the retry works on the same items.
        List<Item> list = new List<Item>(price);
        PlayerItems items = Player.Current.Items;
        if (items.RemoveItems(list, gameObject, tag))
        {
            onSuccess.Execute();
            return;
        }

        Item[] lacking = items.NotEnought(list);
        // The retry below passes no _buyShortage, so it never buys a second time.
        if (Array.Exists(lacking, i => i.id == ItemDatabase.instance.bankCurrencyId))
        {
            UIBank.ShowGem();
            onFail.Execute();
        }
        else if (_buyShortage)
            PurchaseShortage(list, tag, () => Pay(list, tag, onSuccess, onFail, gameObject), onFail, gameObject);
        else
            onFail.Execute();
    }

    public static void PurchaseShortage(List<Item> price, StatisticTag tag, Action onSuccess, Action onFail, GameObject gameObject)
    {
        PlayerItems items = Player.Current.Items;
        Item[] lacking = items.NotEnought(price);
        // A null shortage goes straight to onSuccess; otherwise gems are taken first, and only
        // then are the lacking items added, hidden.
        if (lacking != null)
        {
            Item gems = new Item(ItemDatabase.instance.bankCurrencyId, GemPrice(lacking));
            if (!items.RemoveItem(gems, gameObject, tag))
            {
                UIBank.ShowGem();
                onFail.Execute();
                return;
            }
            items.AddItems(lacking, gameObject, tag, ProcessMethod.NoCheck, DisplayType.Hidden);
        }
        onSuccess.Execute();
    }

    /// <summary>
    /// Coins count at face value and other items at basicPrice (at least 1) per unit; the total is
    /// divided by 10, rounding up, with a minimum of 1 gem. Example: 25 coins plus 2 items priced 3
    /// give 31, so 4 gems.
    /// </summary>
    static int GemPrice(IEnumerable<Item> _items)
    {
        int coins = 0;
        foreach (Item item in _items)
            coins += item.id == ItemDatabase.instance.basicCurrencyId ? (int)item.Count : Mathf.Max(1, item.Data.basicPrice) * item.Count;
        return Mathf.Max(1, (coins + CoinsPerGem - 1) / CoinsPerGem);
    }
}
