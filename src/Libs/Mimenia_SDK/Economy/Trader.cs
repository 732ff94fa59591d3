/*
 * Trader is a component on the current player that restocks random goods at fixed hours of the
 * day, sells them for coins at a markup, and takes player exports for coin rewards that are
 * claimed one at a time. Each sale sends the trader away for a wait time. Update raises
 * OnAvailable once when the trader is back and regenerates goods whenever a newer restock moment
 * has passed. Serialize and Deserialize keep all of this state under short JSON keys.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using Prime31;
using UnityEngine;

namespace Mimenia.SDK
{
    public class Trader : PlayerStored
    {
        public const string NameShort = "trd", NameFull = "Trader";

        public class ItemFlagged : Item
        {
            public bool IsBought;

            public ItemFlagged(int _id, int _count) : base(_id, _count)
            {
            }
        }

        public static Trader Current { get { return Player.Current != null ? Player.Current.GetComponent<Trader>() : null; } }

        public event Action OnAvailable;

        public int Level = 5;
        /// <summary>
        /// Hours of the day at which goods restock.
        /// </summary>
        public int[] RestockHours = { 0, 6, 12, 18 };
        public int goodsCount = 3;
        public int maxBoxCount = 10;
        public int baseWaitTime = 600;
        public int waitTimePerItem = 30;

        /// <summary>
        /// Coin rewards from sales, waiting to be claimed.
        /// </summary>
        List<Item> reward = new List<Item>();
        List<ItemFlagged> goods = new List<ItemFlagged>();
        /// <summary>
        /// Clocks.time at which the trader is back; away marks a trip whose return has not yet been
        /// announced.
        /// </summary>
        long availableTime;
        long restockTime;
        bool away;

        public List<Item> Reward { get { return reward; } }

        public IEnumerable<ItemFlagged> Items { get { return goods; } }

        public bool IsAvailable { get { return availableTime <= Clocks.time; } }

        public DateTime NextAvailable { get { return DateTime.Now.AddSeconds(availableTime - Clocks.time); } }

        void Update()
        {
            if (away && IsAvailable)
            {
                away = false;
                OnAvailable.Execute();
            }
            // While restockTime is still 0, as before any restock, the first Update generates
            // goods at once.
            long lastRestock = LastRestockTime();
            if (lastRestock > restockTime)
            {
                restockTime = lastRestock;
                GenerateItems();
            }
        }

        /// <summary>
        /// Finds the latest restock moment that has passed: each hour today, or yesterday if that
        /// time is still ahead, keeping the maximum. Hours 0, 6, 12, 18 at 14:30 give 12:00 today.
        /// An empty list gives 0, so goods never restock.
        /// </summary>
        long LastRestockTime()
        {
            DateTime now = Clocks.Now;
            long result = 0;
            foreach (int hour in RestockHours)
            {
                DateTime time = now.Date.AddHours(hour);
                if (time > now) time = time.AddDays(-1);
                result = Math.Max(result, new DateTimeOffset(time).ToUnixTimeSeconds());
            }
            return result;
        }

        /// <summary>
        /// Base plus a time per unit: 5 units give 600 + 30 × 5 = 750.
        /// </summary>
        public float GetWaitTime(List<Item> export)
        {
            int count = 0;
            foreach (Item item in export)
                count += item.Count;
            return baseWaitTime + waitTimePerItem * count;
        }

        public bool CanDepart(List<Item> export)
        {
            return IsAvailable && export.Count > 0;
        }

        public bool Sell(List<Item> export, bool _free)
        {
            // Nothing changes unless the items are removed; after that, each exported entry adds
            // one reward.
            if (!CanDepart(export) || !Player.Items.RemoveItems(export, gameObject, StatisticTag.NONE)) return false;
            foreach (Item item in export)
                reward.Add(GetSellPrice(item));
            availableTime = Clocks.time + (long)GetWaitTime(export);
            away = true;
            return true;
        }

        public void GetReward(Item coins)
        {
            // Only a reward found in the list is paid, so it cannot be claimed twice.
            if (!reward.Remove(coins)) return;
            Player.Items.AddItem(coins, gameObject, StatisticTag.NONE, ProcessMethod.NoCheck);
        }

        public void GenerateItems()
        {
            int level = Player.level;
            List<ItemData> candidates = new List<ItemData>();
            foreach (ItemData data in ItemDatabase.instance.All)
                if (!data.weightless && data.basicPrice > 0 && data.Level <= level)
                    candidates.Add(data);
            goods.Clear();
            // Picks up to goodsCount distinct items with 1 to 5 units each; fewer candidates give
            // fewer goods.
            for (int i = 0; i < goodsCount && candidates.Count > 0; i++)
            {
                int index = UnityEngine.Random.Range(0, candidates.Count);
                goods.Add(new ItemFlagged(candidates[index].id, UnityEngine.Random.Range(1, 6)));
                candidates.RemoveAt(index);
            }
        }

        public Item GetSellPrice(Item item)
        {
            // 90% of the base value, rounded, but at least one coin per unit: price 3 for 4 units
            // gives 11, and price 0 for 4 units gives 4.
            int coins = Mathf.Max(1, Mathf.RoundToInt(item.Data.basicPrice * 0.9f * item.Count), item.Count);
            return new Item(ItemDatabase.instance.basicCurrencyId, coins);
        }

        public Item GetBuyPrice(Item item)
        {
            // 150% of the base value, at least 1: price 3 for 4 units gives 18.
            return new Item(ItemDatabase.instance.basicCurrencyId, Mathf.Max(1, Mathf.RoundToInt(item.Data.basicPrice * 1.5f * item.Count)));
        }

        public int GetMaxBuyCount(ItemData data)
        {
            return maxBoxCount;
        }

        public bool Buy(ItemFlagged item, bool _free, GameObject source)
        {
            PlayerItems items = Player.Items;
            // These checks run before any coins are taken: the item is already bought, or there is
            // no room for it.
            if (item.IsBought || !items.CanAddItem(item.id, item.Count)) return false;
            if (!items.RemoveItem(GetBuyPrice(item), source, StatisticTag.NONE)) return false;
            items.AddItem(item.id, item.Count, source, StatisticTag.NONE);
            item.IsBought = true;
            return true;
        }

        public void SpeedUp()
        {
            // If the trader is away, the next Update announces the return.
            availableTime = Clocks.time;
        }

        public override JsonObject Serialize()
        {
            JsonArray rewardList = new JsonArray(), goodsList = new JsonArray();
            foreach (Item item in reward)
                rewardList.Add(item.Serialize());
            foreach (ItemFlagged good in goods)
            {
                JsonObject o = good.Serialize();
                o["b"] = good.IsBought;
                goodsList.Add(o);
            }
            return new JsonObject { { "r", rewardList }, { "g", goodsList }, { "at", availableTime }, { "rs", restockTime } };
        }

        public override void Deserialize(JsonObject _data)
        {
            reward = ItemDatabase.ReadItems(JSONHelper.Get<JsonArray>(_data, "r", null));
            goods.Clear();
            JsonArray goodsList = JSONHelper.Get<JsonArray>(_data, "g", null);
            if (goodsList != null)
                foreach (JsonObject o in goodsList)
                    goods.Add(new ItemFlagged(o.Get("id", 0), o.Get("count", 0)) { IsBought = o.Get("b", false) });
            availableTime = JSONHelper.Get<long>(_data, "at", 0);
            restockTime = JSONHelper.Get<long>(_data, "rs", 0);
            // A trip still pending at load time is announced again when it ends.
            away = !IsAvailable;
        }
    }
}
