using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using Prime31;
using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// The aborigine trading ship (a PlayerStored on the Player's GameObject). The player sells up to 4 export boxes: the items are
    /// taken, the ship is away GetWaitTime(export) seconds and brings back coins (Reward), collected box by box (GetReward).
    /// Import goods (Items) are bought for coins; they are restocked at RestockHours or re-rolled (GenerateItems).
    /// </summary>
    public class Trader : PlayerStored
    {
        public const string NameShort = "trd", NameFull = "Trader";

        /// <summary>An import good.</summary>
        public class ItemFlagged : Item
        {
            public bool IsBought;

            public ItemFlagged(int _id, int _count) : base(_id, _count)
            {
            }
        }

        public static Trader Current { get { return Player.Current != null ? Player.Current.GetComponent<Trader>() : null; } }

        public event Action OnAvailable;

        /// <summary>The player level needed to trade.</summary>
        public int Level = 5;
        public int[] RestockHours = { 0, 6, 12, 18 };
        public int goodsCount = 3;
        /// <summary>The most of one item a box holds.</summary>
        public int maxBoxCount = 10;
        public int baseWaitTime = 600;
        public int waitTimePerItem = 30;

        List<Item> reward = new List<Item>();
        List<ItemFlagged> goods = new List<ItemFlagged>();
        long availableTime;
        long restockTime;
        bool away;

        public List<Item> Reward { get { return reward; } }

        public IEnumerable<ItemFlagged> Items { get { return goods; } }

        public bool IsAvailable { get { return availableTime <= Clocks.time; } }

        /// <summary>When the ship is back, on the clock of DateTime.Now.</summary>
        public DateTime NextAvailable { get { return DateTime.Now.AddSeconds(availableTime - Clocks.time); } }

        void Update()
        {
            if (away && IsAvailable)
            {
                away = false;
                OnAvailable.Execute();
            }
            long lastRestock = LastRestockTime();
            if (lastRestock > restockTime)
            {
                restockTime = lastRestock;
                GenerateItems();
            }
        }

        /// <summary>The latest of the restock hours that has passed.</summary>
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

        /// <summary>Takes the export items and sends the ship away; false when it cannot go or the player lacks the items.</summary>
        public bool Sell(List<Item> export, bool _free)
        {
            if (!CanDepart(export) || !Player.Items.RemoveItems(export, gameObject, StatisticTag.NONE)) return false;
            foreach (Item item in export)
                reward.Add(GetSellPrice(item));
            availableTime = Clocks.time + (long)GetWaitTime(export);
            away = true;
            return true;
        }

        /// <summary>Collects one box of the reward.</summary>
        public void GetReward(Item coins)
        {
            if (!reward.Remove(coins)) return;
            Player.Items.AddItem(coins, gameObject, StatisticTag.NONE, ProcessMethod.NoCheck);
        }

        /// <summary>New import goods: random stored items of the player's level.</summary>
        public void GenerateItems()
        {
            int level = Player.level;
            List<ItemData> candidates = new List<ItemData>();
            foreach (ItemData data in ItemDatabase.instance.All)
                if (!data.weightless && data.basicPrice > 0 && data.Level <= level)
                    candidates.Add(data);
            goods.Clear();
            for (int i = 0; i < goodsCount && candidates.Count > 0; i++)
            {
                int index = UnityEngine.Random.Range(0, candidates.Count);
                goods.Add(new ItemFlagged(candidates[index].id, UnityEngine.Random.Range(1, 6)));
                candidates.RemoveAt(index);
            }
        }

        /// <summary>Coins for the item: 90 % of its base price, at least one coin per piece.</summary>
        public Item GetSellPrice(Item item)
        {
            int coins = Mathf.Max(1, Mathf.RoundToInt(item.Data.basicPrice * 0.9f * item.Count), item.Count);
            return new Item(ItemDatabase.instance.basicCurrencyId, coins);
        }

        /// <summary>Coins for an import good: 150 % of its base price.</summary>
        public Item GetBuyPrice(Item item)
        {
            return new Item(ItemDatabase.instance.basicCurrencyId, Mathf.Max(1, Mathf.RoundToInt(item.Data.basicPrice * 1.5f * item.Count)));
        }

        public int GetMaxBuyCount(ItemData data)
        {
            return maxBoxCount;
        }

        /// <summary>Buys an import good for coins; false when it is bought already, there is no room or not enough coins.</summary>
        public bool Buy(ItemFlagged item, bool _free, GameObject source)
        {
            PlayerItems items = Player.Items;
            if (item.IsBought || !items.CanAddItem(item.id, item.Count)) return false;
            if (!items.RemoveItem(GetBuyPrice(item), source, StatisticTag.NONE)) return false;
            items.AddItem(item.id, item.Count, source, StatisticTag.NONE);
            item.IsBought = true;
            return true;
        }

        /// <summary>The ship is back now.</summary>
        public void SpeedUp()
        {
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
            away = !IsAvailable;
        }
    }
}
