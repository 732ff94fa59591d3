/*
 * Checks player rules through a freshly built game: storage capacity and the ways items are added
 * past it, all-or-nothing removal, and the storage upgrade. It also checks that a tutorial playing
 * and not weak vetoes saving, that a save restores each part and writes the very same text again,
 * and that a store purchase credits only a known SKU. Each test starts from TestGame.Start, which
 * deletes the save folder and builds the scene, so every test begins with the same new player.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tutorial;
using UnityEngine;
using Xunit;
using static TestGame;

public class PlayerRulesTests
{
    /// <summary>
    /// Builds a tutorial under the given savegame key whose only stage is a pause, so after Begin
    /// it stays playing until Stop. That is what lets the save test see a save vetoed and then
    /// allowed. RefreshLinks runs after the stage is added and before Begin, as every test here
    /// does.
    /// </summary>
    static Tutorial NewTutorial(string _key)
    {
        var go = new GameObject(_key);
        var tutorial = go.AddComponent<Tutorial>();
        tutorial.SavegameKey = _key;
        tutorial.Stages.Add(go.AddComponent<TutorialActionPause>());
        tutorial.RefreshLinks();
        return tutorial;
    }

    /// <summary>
    /// Reads the arguments as id, count pairs: Items(101, 1, 102, 3) gives one of 101 and three of
    /// 102. An odd number of arguments throws on the last id, since i + 1 runs past the end.
    /// </summary>
    static List<Item> Items(params int[] _idCount)
    {
        var list = new List<Item>();
        for (int i = 0; i < _idCount.Length; i += 2) list.Add(new Item(_idCount[i], _idCount[i + 1]));
        return list;
    }

    [Fact]
    public void CapacityMethodsRemovalAndStorageUpgrade()
    {
        // A new player holds 8 items in a storage of Size 60 (checked below), 6 of them item 101.
        // Adding 53 would make 61, so the plain call refuses it and adds nothing.
        var items = TestGame.Start().Items;
        Assert.Equal(8, items.StorageItemsCount());
        Assert.False(items.AddItem(101, 53, null, StatisticTag.NONE));
        Assert.Equal(6, items.ItemCount(101));
        // Truncate adds only what fits: 60 − 8 = 52 of the 60, so 101 goes from 6 to 58 and
        // storage is exactly full. Once storage is full, Truncate refuses even one.
        Assert.True(items.AddItem(101, 60, null, StatisticTag.NONE, ProcessMethod.Truncate));
        Assert.Equal(60, items.StorageItemsCount());
        Assert.False(items.AddItem(103, 1, null, StatisticTag.NONE, ProcessMethod.Truncate));
        Assert.Equal(0, items.ItemCount(103));
        // NoCheck skips the capacity check and takes storage to 65, above its size of 60.
        Assert.True(items.AddItem(103, 5, null, StatisticTag.NONE, ProcessMethod.NoCheck));
        Assert.Equal(65, items.StorageItemsCount());
        // Item 1 is accepted in any amount even with storage over full, and id 999 is refused.
        Assert.True(items.AddItem(1, 1000, null, StatisticTag.NONE));
        Assert.False(items.AddItem(999, 1, null, StatisticTag.NONE));

        // Asking for 6 of the 5 held fails and removes none.
        Assert.False(items.RemoveItem(103, 6, null, StatisticTag.NONE));
        Assert.Equal(5, items.ItemCount(103));
        // Item 101 has plenty, so the shortfall is in 102. A list removal that fails removes
        // nothing, and 101 stays at 58.
        Assert.False(items.RemoveItems(Items(101, 1, 102, 3), null, StatisticTag.NONE));
        Assert.Equal(58, items.ItemCount(101));
        Assert.False(items.RemoveItem(104, 1, null, StatisticTag.NONE));

        // Without one each of 201, 202 and 203 the upgrade fails and Size stays 60. After it
        // succeeds, Size is 80 and NextSize 100, the next price is two of each, and the three
        // spent items are gone.
        Assert.False(items.TryUpgrade(null));
        Assert.Equal(60, items.Size);
        items.AddItems(Items(201, 1, 202, 1, 203, 1), null, StatisticTag.NONE, ProcessMethod.NoCheck);
        Assert.True(items.TryUpgrade(null));
        Assert.Equal(80, items.Size);
        Assert.Equal(100, items.NextSize);
        Assert.Equal(new[] { "nails x2", "planks x2", "paint x2" }, items.UpgradePrice().Select(i => i.ToString()));
        Assert.Equal(0, items.ItemCount(201) + items.ItemCount(202) + items.ItemCount(203));
    }

    [Fact]
    public void StrongTutorialVetoesSaveAndEveryPartRoundTrips()
    {
        var player = TestGame.Start();
        EngineLoop.Frame(0.1f);
        var tutorial = NewTutorial("rules");
        tutorial.Begin();
        // With a tutorial playing that is not weak, Save writes no file; marking the tutorial weak
        // lets the same call write.
        player.Save(false, false);
        Assert.False(File.Exists(player.SavePath));
        tutorial.IsWeak = true;
        player.Save(false, false);
        Assert.True(File.Exists(player.SavePath));
        tutorial.Stop();

        // Touches each saved part: items and storage size, a new entity of data 12 with its view,
        // a boat quest, a board quest, a quest list position, a clicker count and a trader sale.
        var items = player.Items;
        items.AddItems(Items(201, 1, 202, 1, 203, 1, 103, 3), null, StatisticTag.NONE);
        items.TryUpgrade(null);
        var chicken = EntityBase.Create(EntityDatabase.instance[12], new Vector3(-6f, 0f, 0f));
        chicken.ViewObjectCreate();
        player.BoatQuests.complete(player.BoatQuests.ActiveQuests[0]);
        player.BoardQuests.complete(player.BoardQuests.ActiveQuests[0]);
        player.Quests.questLists[0].current = 1;
        player.Clickers.SetClicks(new ClickerManager.ClickerGroup { ID = 3, Clicks = 2 });
        Assert.True(Trader.Current.Sell(Items(101, 2), false));
        EngineLoop.Frame(0.1f);
        player.Save(false, false);
        string saved = File.ReadAllText(player.SavePath);

        // The weak reference to the old player gives null once GameScene.Build has replaced it, so
        // every assertion below reads from the loaded player only.
        Mimenia.SDK.WeakReference<Player> previous = player;
        var loaded = GameScene.Build();
        Assert.Null((Player)previous);
        Assert.Same(loaded.GetComponent<Tutorials>(), Tutorials.Current);
        Assert.Equal(80, loaded.Items.Size);
        Assert.Equal(3, loaded.Items.ItemCount(103));
        Assert.Equal(12, loaded.Entities.GetEntityByID(chicken.ID).EntityData.id);
        Assert.Equal(QuestState.Complete, loaded.BoatQuests.ActiveQuests[0].state);
        Assert.Equal(1, loaded.Quests.questLists[0].current);
        // The three of item 103 added above show up as progress 3 on its achievement after
        // loading.
        Assert.Equal(3, loaded.Achievements.achivements.Single(a => a.itemId == 103).progress);
        // The trader that sold before saving is still unavailable after the load.
        Assert.False(Trader.Current.IsAvailable);
        // The tutorial's play count is saved under its key "rules", and clicker group 3 under its
        // id.
        Assert.Contains("\"tut\":{\"rules\":1}", saved);
        Assert.Contains("\"clk\":{\"3\":2}", saved);
        // Saving the loaded game must give exactly the text saved before, so a round trip loses
        // and reorders nothing.
        loaded.Save(false, false);
        Assert.Equal(saved, File.ReadAllText(loaded.SavePath));
    }

    [Fact]
    public void StorePurchaseCreditsOnlyAKnownSku()
    {
        var player = TestGame.Start();
        int gems = player.Items.Gems.Count;
        VirtualGood credited = null;
        System.Action<VirtualGood> listener = _good => credited = _good;
        PlayerItems.OnGlobalPurchased += listener;
        try
        {
            // An unknown SKU changes nothing: no gems, no bundle purchase counted, no event and no
            // save file.
            PlayerItems.purchase("no.such.sku");
            Assert.Equal(gems, (int)player.Items.Gems.Count);
            Assert.Equal(0, BankBundles.BuySum);
            Assert.Null(credited);
            Assert.False(File.Exists(player.SavePath));
            // The known SKU adds 50 gems, counts one purchase, raises the event with the
            // gems_small bundle and writes the save.
            PlayerItems.purchase("com.mimenia.farm.gems50");
            Assert.Equal(gems + 50, (int)player.Items.Gems.Count);
            Assert.Equal(1, BankBundles.BuySum);
            Assert.Same(BankBundles.getByTag("gems_small"), credited);
            Assert.True(File.Exists(player.SavePath));
        }
        finally
        {
            // OnGlobalPurchased is static and outlives this test, so the listener is removed even
            // when an assertion throws.
            PlayerItems.OnGlobalPurchased -= listener;
        }
    }
}
