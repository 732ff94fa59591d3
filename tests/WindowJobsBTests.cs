/*
 * Drives game windows end to end and checks what they show and do. Every test first calls
 * TestGame.Start, directly or through ShipWithWheat, then seeds item counts with Give and opens a
 * window. It advances game time with EngineLoop and simulates clicks and drags. It then asserts on
 * label texts, item counts, window open state and game objects such as the boat, trader and
 * camera. Rows collects components under a window in hierarchy order, so the indexed rows the
 * tests pick depend on that order.
 */
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class WindowJobsBTests
{
    /// <summary>
    /// Uses Unity's GetComponentsInChildren without includeInactive, so rows on inactive objects
    /// are skipped and the order is depth-first through the hierarchy; an index like [1] therefore
    /// picks the second active row as laid out in the window.
    /// </summary>
    static T[] Rows<T>(Component root) where T : Component { return root.GetComponentsInChildren<T>(); }

    /// <summary>
    /// Starts the game, gives 100 of item 3, and puts count of item 101 into box 0 of the ship
    /// window; it returns that same window so callers can click its send button or rows.
    /// </summary>
    static UIAborigeneShip ShipWithWheat(int count)
    {
        TestGame.Start();
        Give(3, 100);
        Window<UIAborigeneShip>().AddItem(new Item(101, count), 0);
        return Window<UIAborigeneShip>();
    }

    [Fact] // 14
    public void WindowJobsB14_ItemHintShowsItemAndFliesToProducer()
    {
        TestGame.Start();
        UIHintInterface.ShowSowing(106, null);
        // Half a second of game time lets the hint window open and build its item rows before the
        // first row is clicked.
        EngineLoop.Run(0.5f);
        Click(Rows<ItemPrefab>(Window<UIHintInterface>())[0].gameObject);
        var hint = Window<UIItemHint>();
        Assert.True(hint.IsOpened);
        Assert.Equal("Wheat", Label(hint, "titleText"));
        Assert.Equal("Grows on a field.", Label(hint, "descriptionText"));
        // The show button is expected to close the hint, and three seconds later the camera must
        // sit within one unit of the first entity that produces item 101.
        Click(hint, "ShowButton");
        EngineLoop.Run(3);
        Assert.False(hint.IsOpened);
        var field = Player.Current.Entities.GetEntities(EntityDatabase.instance.GetProducer(101))[0];
        Assert.True(Vector3.Distance(GameCamera.instance.transform.position, field.ViewObjectTransform.position) < 1f);
    }

    [Fact] // 15
    public void WindowJobsB15_RecipeHintShowsComponentsTimeAndProducer()
    {
        TestGame.Start();
        UIHintInterface.ShowSowing(106, null);
        EngineLoop.Run(0.5f);
        var hint = Window<UIHintInterface>();
        Assert.Equal("Bread", Label(hint, "titleText"));
        Assert.Equal("3m 00s", Label(hint, "timeText"));
        Assert.Equal("0", Label(hint, "currentCountText"));
        // The recipe row shows a single component whose count text reads 6/2.
        Assert.Equal(new[] { "6/2" }, Rows<ItemPrefab>(hint).Select(r => Label(r, "countText")));
        // Clicking the window's own object closes it, so the same window instance is reused for
        // each later Show call in this test.
        Click(hint.gameObject);
        Assert.False(hint.IsOpened);
        UIHintInterface.ShowDescription(101, null);
        EngineLoop.Run(0.5f);
        Assert.Equal("Made by: Field", Label(hint, "descriptionText"));
        // nails: no producer, no recipe
        Click(hint.gameObject);
        UIHintInterface.ShowDescription(201, null);
        EngineLoop.Run(0.5f);
        Assert.Equal("Nails", Label(hint, "titleText"));
        Click(hint.gameObject);
        UIHintInterface.ShowSowing(201, null);
        EngineLoop.Run(0.5f);
        // Item 201 has no recipe to sow, and the window is expected to react by enabling its
        // animator rather than showing component rows.
        Assert.True(Child(hint, "animator").GetComponent<Animator>().enabled);
    }

    [Fact] // 16
    public void WindowJobsB16_QuestHintShowsObjectiveItemAndBuilding()
    {
        TestGame.Start();
        var hint = Window<UIQuestHint>();
        // The objective's owner decides what is shown: a recipe-use objective shows the recipe's
        // item and the objective's hint text, and its icon must match entity 16's icon.
        hint.Init(new QuestActions.Objective { Owner = new QuestLogicUseRecipe { Item = new Item(106, 1) }, Hint = "Bake bread" });
        Assert.Equal("Bread", Label(hint, "titleText"));
        Assert.Equal("Bake bread", Label(hint, "descriptionText"));
        Assert.Equal(EntityDatabase.instance[16].icon, Rows<UIItemsSprite>(hint)[0].myImage.sprite);
        Click(hint, "hintShadow");
        Assert.False(hint.IsOpened);
        // Initialising with an entity id and true shows the entity itself, here with three item
        // sprites; with false, as for 201 below, it shows an item.
        hint.Init(16, true);
        Assert.Equal("Bakery", Label(hint, "titleText"));
        Assert.Equal("Bakes bread and makes feed.", Label(hint, "descriptionText"));
        Assert.Equal(3, Rows<UIItemsSprite>(hint).Length);
        // A clicker objective with type 3 is expected to title the hint Apple.
        hint.Init(new QuestActions.Objective { Owner = new QuestLogicUseClicker { ClickerTypes = { 3 } } });
        Assert.Equal("Apple", Label(hint, "titleText"));
        hint.Init(201, false);
        Assert.Equal("Nails", Label(hint, "titleText"));
    }

    [Fact] // 17
    public void WindowJobsB17_StorageListsCategoriesAndPicksItemForShipBox()
    {
        ShipWithWheat(2);
        UIStorageInterface.Show(0);
        EngineLoop.Run(0.5f);
        var storage = Window<UIStorageInterface>();
        // With the ship box loaded, the storage bar reads 8/60 and the first tab lists one row
        // with count 4; the second tab lists one row with count 2.
        Assert.Equal("8/60", Label(storage.GetComponentInChildren<StorageProgressBar>(), "count"));
        Assert.Equal(new[] { "4" }, Rows<StorageItem>(storage).Select(r => Label(r, "count")));
        Click(Rows<TabItem>(storage)[1], "button");
        EngineLoop.Run(0.5f);
        Assert.Equal(new[] { "2" }, Rows<StorageItem>(storage).Select(r => Label(r, "count")));
        // Picking an item while a ship box is waiting hands it to the load-goods window, which
        // shows how many the storage holds.
        Click(Rows<StorageItem>(storage)[0].gameObject);
        Assert.False(storage.IsOpened);
        Assert.True(Window<UILoadGoods>().IsOpened);
        Assert.Equal("2", Label(Window<UILoadGoods>(), "itemInStorageText"));
    }

    [Fact] // 18
    public void WindowJobsB18_StorageUpgradeConsumesMaterials()
    {
        TestGame.Start();
        foreach (int id in new[] { 201, 202, 203 })
            Give(id, 1);
        UIExtendStorageInterface.Show();
        var window = Window<UIExtendStorageInterface>();
        // Each of the three materials shows 1/1, since exactly one of each was given; extending
        // raises the storage size to 80 and uses all three up.
        Assert.Equal("Increase storage to 80", Label(window, "text"));
        Assert.Equal(new[] { "1/1", "1/1", "1/1" }, Rows<BuyItemPrefab>(window).Select(r => Label(r, "countText")));
        Click(window, "extendButton");
        Assert.Equal(80, Player.Current.Items.Size);
        Assert.Equal(0, Count(201) + Count(202) + Count(203));
        Assert.True(Window<UIStorageInterface>().IsOpened);
    }

    /// <summary>
    /// No materials are given, yet the extension still goes through, and afterwards the count of
    /// item 2 is 2.
    /// </summary>
    [Fact] // 18, materials lacking: the shortage is bought for gems
    public void WindowJobsB18_StorageUpgradeBuysShortage()
    {
        TestGame.Start();
        UIExtendStorageInterface.Show();
        Click(Window<UIExtendStorageInterface>(), "extendButton");
        Assert.Equal(80, Player.Current.Items.Size);
        Assert.Equal(2, Count(2));
        Assert.Equal(0, Count(201) + Count(202) + Count(203));
        Assert.True(Window<UIStorageInterface>().IsOpened);
    }

    [Fact] // 19
    public void WindowJobsB19_PortTimerShowsNextOrdersAndSummonsBoat()
    {
        var player = TestGame.Start();
        var boat = player.BoatQuests;
        // Completing the only active quest and sending it puts the port on its timer, so Show
        // opens the speed-up window rather than the skip window of the next test.
        boat.complete(boat.ActiveQuests[0]);
        boat.SendCurrent();
        UISpeedUpPortInterface.Show();
        var window = Window<UISpeedUpPortInterface>();
        Assert.True(window.IsOpened);
        // The window lists one item row per bonus of the next boat, in the same order and with the
        // same icons.
        Assert.Equal(boat.BonusList.Select(i => i.Data.icon), Rows<ItemPrefab>(window).Select(r => Child(r, "image").GetComponent<Image>().sprite));
        Assert.Equal("1h 00m", Label(window, "timeText"));
        Assert.Equal("6", Label(window, "gemCount"));
        EngineLoop.Run(120f, 0.5f);
        // After 120 seconds the one-hour timer reads 60m minus 2m, so 58m 00s; below an hour the
        // format switches from hours and minutes to minutes and seconds.
        Assert.Equal("58m 00s", Label(window, "timeText"));
        // Paying to speed up closes the window, leaves 4 of item 2 and makes the boat available at
        // once.
        Click(window, "extendButton");
        Assert.False(window.IsOpened);
        Assert.Equal(4, Count(2));
        Assert.True(Boat.instance.available);
    }

    [Fact] // 20
    public void WindowJobsB20_SkipBoatSendsBoatNow()
    {
        var boat = TestGame.Start().BoatQuests;
        // The quest is completed but the boat is not sent, so Show opens the skip window, which
        // reports one of three crates loaded.
        boat.complete(boat.ActiveQuests[0]);
        UISpeedUpPortInterface.Show();
        var window = Window<UISkipBoat>();
        Assert.True(window.IsOpened);
        Assert.Equal("Crates loaded: 1/3", Label(window, "rewardText"));
        Assert.Equal("Send the boat now? It returns in 1h 00m", Label(window, "timeText"));
        Click(window, "cancelButton");
        Assert.False(window.IsOpened);
        // Cancelling must not send the boat, so it stays unavailable.
        Assert.False(Boat.instance.available);
    }

    [Fact] // 21
    public void WindowJobsB21_AborigineShipBuysImportAndSellsExport()
    {
        TestGame.Start();
        Give(3, 100);
        Give(1, 1000);
        var ship = GUIManager.Instanse.OpenWindow<UIAborigeneShip>();
        Assert.Equal(4, Rows<AborigeneBox>(ship).Length);
        var good = Trader.Current.Items.First();
        // Both expected values are read before the click: coins after paying the first good's buy
        // price, and the stock of that good raised by its count.
        int coins = Count(1) - (int)Trader.Current.GetBuyPrice(good).Count, have = Count(good.id) + (int)good.Count;
        Click(Rows<SaleAborigeneBox>(ship)[0].gameObject);
        Assert.Equal(coins, Count(1));
        Assert.Equal(have, Count(good.id));
        // Clicking an empty box opens storage to choose what to load.
        Click(Rows<AborigeneBox>(ship)[0].gameObject);
        Assert.True(Window<UIStorageInterface>().IsOpened);
        ship.AddItem(new Item(101, 4), 0);
        Assert.Equal("x4", Label(Rows<AborigeneBox>(ship)[0], "itemCountText"));
        // Loading four of item 101 into box 0 shows x4 with a price of 7.
        Assert.Equal("7", Label(Rows<AborigeneBox>(ship)[0], "priceText"));
        int wheat = Count(101);
        // Sending the order closes the ship, takes the four loaded items from stock and makes the
        // trader unavailable.
        Click(ship, "sendOrder");
        Assert.False(ship.IsOpened);
        Assert.Equal(wheat - 4, Count(101));
        Assert.False(Trader.Current.IsAvailable);
    }

    [Fact] // 22
    public void WindowJobsB22_LoadGoodsChoosesAmountAndFillsShipBox()
    {
        TestGame.Start();
        Give(3, 100);
        UILoadGoods.Show(new Item(101, 6), 1, false);
        var window = Window<UILoadGoods>();
        Assert.Equal("6", Label(window, "itemInStorageText"));
        Assert.Equal("2", Label(window, "priceText"));
        // Two up clicks raise the price label from 2 to 5, and sending loads x3 into box 1, the
        // box index given to Show.
        Click(window, "upButton");
        Click(window, "upButton");
        Assert.Equal("5", Label(window, "priceText"));
        Click(window, "sendOrder");
        var ship = Window<UIAborigeneShip>();
        Assert.True(ship.IsOpened);
        Assert.Equal("x3", Label(Rows<AborigeneBox>(ship)[1], "itemCountText"));
        // the 3 offered are all loaded already: none to send
        UILoadGoods.Show(new Item(101, 3), 2, false);
        Assert.Equal("0", Label(window, "priceText"));
    }

    [Fact] // 23
    public void WindowJobsB23_AborigineWaitSpeedsUpShip()
    {
        var ship = ShipWithWheat(2);
        Click(ship, "sendOrder");
        // While the trader is away, opening the ship window opens the wait window instead, showing
        // an 11m 00s timer and a price of 2.
        GUIManager.Instanse.OpenWindow<UIAborigeneShip>();
        var window = Window<UISpeedUpAborigebe>();
        Assert.True(window.IsOpened);
        Assert.Equal("The trading ship is away", window.TitleText.text);
        Assert.Equal("11m 00s", window.TimerText.text);
        Assert.Equal("2", window.PriceText.text);
        // Speeding up closes the wait window, leaves 8 of item 2 and makes the trader available
        // again.
        Click(window.SpeedUpButton.gameObject);
        Assert.False(window.IsOpened);
        Assert.Equal(8, Count(2));
        Assert.True(Trader.Current.IsAvailable);
        int coins = Count(1);
        GUIManager.Instanse.OpenWindow<UIAborigeneShip>();
        // Clicking the first box of the reopened ship is expected to pay out 4 coins.
        Click(Rows<AborigeneBox>(ship)[0].gameObject);
        Assert.Equal(coins + 4, Count(1));
    }

    [Fact] // 24
    public void WindowJobsB24_AchievementsShowProgressAndGiveReward()
    {
        TestGame.Start();
        Give(3, 30);
        Give(101, 20);
        var window = GUIManager.Instanse.OpenWindow<UIAchievementInterface>();
        EngineLoop.Run(1);
        Assert.Equal("0/6", Label(window, "doneCount"));
        // Farmer is the second line in hierarchy order; the first line is a different achievement
        // that reads 0/10.
        var farmer = Rows<AchievementLine>(window)[1];
        Assert.Equal("Farmer", Label(farmer, "achievementTitle"));
        Assert.Equal("0/10", Label(Rows<AchievementLine>(window)[0], "scoreCount"));
        int coins = Count(1);
        // Taking the reward pays 20 coins, raises the done count from 0/6 to 1/6 and shows the
        // farmer line at 20/100.
        Click(farmer, "takeRewardButton");
        EngineLoop.Run(1);
        Assert.Equal(coins + 20, Count(1));
        Assert.Equal("1/6", Label(window, "doneCount"));
        Assert.Equal("20/100", Label(farmer, "scoreCount"));
    }

    [Fact] // 25
    public void WindowJobsB25_RouletteSpinAwardsSectorPrize()
    {
        TestGame.Start();
        // The roulette state and award are reset, so the spin starts from roll with no prize
        // already chosen.
        Polo.state = PoloState.roll;
        Polo.awardItem = null;
        UIRoulette.Show();
        var wheel = Window<UIRoulette>();
        Assert.Equal("Spin", Label(wheel, "extraBtnText"));
        Click(wheel, "rollButton");
        // Fifteen seconds lets the wheel stop; the prize must be the very item of the sector it
        // last touched, not an equal copy.
        EngineLoop.Run(15);
        Assert.Equal(PoloState.getprize, Polo.state);
        var prize = UIRouletteSector.LastCollided.myItem;
        Assert.Same(prize, Polo.awardItem);
        Assert.Equal("Take the prize", Label(wheel, "extraBtnText"));
        int have = Count(prize.id);
        // Taking the prize closes the wheel and adds the prize's count to the stock of its item.
        Click(wheel, "rollButton2");
        Assert.False(wheel.IsOpened);
        Assert.Equal(have + (int)prize.Count, Count(prize.id));
    }

    [Fact] // 26
    public void WindowJobsB26_MoneyTreeTimerCountsDownAndCloses()
    {
        TestGame.Start();
        // One short frame lets the main interface build its money tree button before it is looked
        // up.
        EngineLoop.Frame(0.1f);
        var button = UIMainInterface.MainInterface.GetComponentInChildren<UIMoneyTreeButton>();
        Click(button.gameObject);
        var window = Window<UIMoneyTree>();
        Assert.True(window.IsOpened);
        // The window and the button show the same one-day countdown.
        Assert.Equal("1d 00h", Label(window, "textTime"));
        Assert.Equal("1d 00h", button.TextTime.text);
        Assert.Equal("10", Label(window, "textRewards"));
        // 86400 seconds is the full day shown, so the timer runs out; one more frame lets the
        // window close and the button hide.
        EngineLoop.Run(86400, 600);
        EngineLoop.Frame(0.1f);
        Assert.False(window.IsOpened);
        Assert.False(button.gameObject.activeSelf);
    }

    [Fact] // 27
    public void WindowJobsB27_ZoologistCardsSelectDragAndExchange()
    {
        TestGame.Start();
        var house = GUIManager.Instanse.OpenWindow<UIZoologistHouse>();
        EngineLoop.Run(1);
        var cards = Rows<UIZoologistCards>(house);
        // At start only the third card is active; clicking the first makes it the only active
        // card, so selection is single.
        Assert.Equal(new[] { false, false, true, false, false }, cards.Select(c => c.Active));
        Click(cards[0].gameObject);
        Assert.Equal(new[] { true, false, false, false, false }, cards.Select(c => c.Active));
        Assert.Equal(7, Rows<UIMyCardsItem>(house).Length);
        // Dragging the first of seven owned cards onto slot 0 fills that slot and leaves the other
        // two free.
        EngineInput.Drag(Rows<UIMyCardsItem>(house)[0].gameObject, house.SlotsArray[0].gameObject);
        Assert.Equal(new[] { false, true, true }, house.SlotsArray.Select(s => s.Free));
        // Exchanging closes the house and frees every slot.
        Click(house.ExchangeButton.gameObject);
        Assert.False(house.IsOpened);
        Assert.True(house.SlotsArray.All(s => s.Free));
    }
}
