/*
 * Drives single game systems through the built scene and checks what they visibly do. The systems
 * are item events and the storage-full prompt, the special offer's timing and unpaid buy, and the
 * banner router against a local HTTP server. They also include paying a boat crate, road editing
 * with its pathfinding tags, a unit walking a navigator path, an animal's view, state and save,
 * and a bubble over an entity. Each test begins with TestGame.Start. Time passes through
 * EngineLoop, and input goes through EngineInput or TestGame's Click, which adds a 0.1 s frame
 * after the click.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Mimenia.SDK;
using Mimenia.SDK.BannerRouter;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Road;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static TestGame;

public class SystemJobsTests
{
    /// <summary>
    /// A bare object placed on the ground plane at x, z; the road test clicks it so the editor
    /// takes the point from its position.
    /// </summary>
    static GameObject Ground(float _x, float _z) { var go = new GameObject("Ground"); go.transform.position = new Vector3(_x, 0f, _z); return go; }

    // Runs the action and returns what it wrote to the console: its log, or its errors.
    static string ConsoleOutput(Action _action, bool _errors)
    {
        // The swap is undone in finally, so an action that throws still hands the console back for
        // the next test; its captured text is lost then, as the exception propagates.
        var log = new StringWriter();
        var old = _errors ? Console.Error : Console.Out;
        if (_errors) Console.SetError(log); else Console.SetOut(log);
        try { _action(); } finally { if (_errors) Console.SetError(old); else Console.SetOut(old); }
        return log.ToString();
    }

    // Job 28
    [Fact]
    public void PlayerItemsAddRemoveRaiseEventsAndFullStorageAsksForUpgrade()
    {
        var items = TestGame.Start().Items;
        var seen = new System.Collections.Generic.List<string>();
        // Records each change as id:count:flag, with the count signed by direction.
        items.ItemUpdatedEventEnd += (_id, _count, _o, _type, _first) => seen.Add(_id + ":" + _count + ":" + _first);
        Assert.True(items.AddItem(103, 2, null, StatisticTag.NONE));
        Assert.True(items.RemoveItem(103, 1, null, StatisticTag.NONE));
        // Adding 2 reports +2 with the flag true, and removing 1 reports −1 with it false.
        Assert.Equal(new[] { "103:2:True", "103:-1:False" }, seen);
        Assert.Equal(1, items.itemCount("egg"));
        // The 8 items at start plus the one 103 left make 9.
        Assert.Equal(9, items.StorageItemsCount());
        // A whole Size of 101 cannot fit, so it is refused entirely, 101 stays at 6 and the
        // extend-storage window opens.
        Assert.False(items.AddItem(101, items.Size, null, StatisticTag.NONE));
        Assert.Equal(6, items.ItemCount(101));
        Assert.True(Window<UIExtendStorageInterface>().IsOpened);
    }

    // Job 29
    [Fact]
    public void SpecialOfferStartsOnLevelUpAndBuyIsUnpaid()
    {
        var player = TestGame.Start();
        // Ten experience brings the level-up that starts the offer; the 26 s after it pass before
        // the button is checked.
        player.Items.AddItem(ItemDatabase.instance.expId, 10, null, StatisticTag.NONE);
        EngineLoop.Run(26f, 0.5f);
        var button = UIMainInterface.MainInterface.SpecialOfferButton;
        Assert.True(button.gameObject.activeSelf);
        Assert.Equal(("-40%", "1h 00m"), (Label(UIMainInterface.MainInterface, "offerSaleText"), Label(UIMainInterface.MainInterface, "offerTimeText")));
        EngineInput.Click(button.gameObject);
        var window = Window<UISuperOfferInterface>();
        Assert.True(window.IsOpened);
        Assert.Equal("-40%", Child(window, "salePercent").GetComponent<UnityEngine.UI.Text>().text);
        int gems = player.Items.Gems.Count;
        // The buy only logs a purchase request for the gems_offer SKU and closes the window, and
        // with no store answer no gems are added.
        string logged = ConsoleOutput(() => Click(Child(window, "buyNowButton")), false);
        Assert.Contains("purchase of " + BankBundles.getByTag("gems_offer").sku, logged);
        Assert.False(window.IsOpened);
        Assert.Equal(gems, (int)player.Items.Gems.Count);
        // The offer ends after its hour and starts again once its cooldown is over.
        EngineLoop.Run(3601f, 0.5f);
        Assert.False(button.gameObject.activeSelf);
        // 43210 s is twelve hours and ten seconds, after which the button shows again.
        EngineLoop.Run(43210f, 10f);
        Assert.True(button.gameObject.activeSelf);
    }

    // Job 30
    [Fact]
    public void BannerRouterPostsEventsAndLoadsBanners()
    {
        // The listener thread adds to this list under a lock.
        var posts = new System.Collections.Generic.List<string>();
        using (var server = new HttpListener())
        {
            server.Prefixes.Add(BannerServer);
            server.Start();
            // Serves both kinds of request: a POST gets a tab-separated table with a header row
            // and one banner. That banner is named Sale, has checksum b1 and a link, and its art
            // is on this same server. Any other request gets the bytes of "png". GetContext throws
            // once the listener is stopped or disposed, and the thread then returns.
            new Thread(() =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext context;
                    try { context = server.GetContext(); } catch { return; }
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    // POST bodies are URL-decoded before being stored, so the checks below match
                    // plain text such as event=1|.
                    if (context.Request.HttpMethod == "POST") lock (posts) posts.Add(WebUtility.UrlDecode(body));
                    byte[] answer = Encoding.UTF8.GetBytes(context.Request.HttpMethod == "POST"
                        ? "name\tchecksum\tlink\tart\tperc\nSale\tb1\thttp://shop/sale\t" + BannerServer + "b1.png\t100"
                        : "png");
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
            }).Start();
            TestGame.Start();
            var window = Window<BannerRouterWindow>();
            window.Open();
            // Waits up to 200 frames of 0.1 s, each with 10 ms of real time for the listener
            // thread, until the router holds banners.
            for (int i = 0; i < 200 && (BannerRouter.banners == null || BannerRouter.banners.Count == 0); i++)
            {
                EngineLoop.Frame(0.1f);
                Thread.Sleep(10);
            }
            Assert.Contains(posts, p => p.Contains("event=1|") && p.Contains("lang=english"));
            Assert.Equal("http://shop/sale", BannerRouter.banners.Single().link);
            // The banner's checksum b1 ends up in PlayerPrefs under "twist".
            Assert.Contains("b1", PlayerPrefs.GetString("twist"));
            // Each showing of the banner (on load, then on reopening) is posted with the click on it.
            Click(window.bannerButton.gameObject);
            window.Close();
            EngineLoop.Frame(0.1f);
            window.Open();
            Click(window.bannerButton.gameObject);
            // Waits up to a second of real time for the second show-and-click post to reach the
            // server.
            for (int i = 0; i < 100 && posts.Count(p => p.Contains("event=4|b1^3|b1")) < 2; i++) Thread.Sleep(10);
            Assert.Equal(2, posts.Count(p => p.Contains("event=4|b1^3|b1")));
            // From level 4 the router's timer, run out with the map free, tries again after 300 s.
            window.Close();
            // The 100 experience raises the level. The first 301 s then run with the map free, the
            // second with the camera blocked for this window, and the quit window is open at the
            // end.
            Give(ItemDatabase.instance.expId, 100);
            EngineLoop.Run(301f, 1f);
            GameCamera.Block(window, PauseRestrictions.Window);
            EngineLoop.Run(301f, 1f);
            GameCamera.Unblock(window);
            Assert.True(Window<QuitWindow>().IsOpened);
            // Stopping the listener makes GetContext throw, which ends the thread; disposal at the
            // end of the using block does the same if an assertion throws first.
            server.Stop();
        }
    }

    // Job 31
    [Fact]
    public void BoatCrateTapPaysItemAndCompletesQuest()
    {
        var player = TestGame.Start();
        EngineLoop.Frame(0.1f);
        DeskShipController.Instance.BoatBoxInit();
        var box = DeskShipController.Instance.GetComponentsInChildren<BoatBoxes>().First();
        var quest = player.BoatQuests.ActiveQuests[0];
        var task = quest.tasks[0];
        // NoCheck adds the task's items whatever the storage holds, so the tap cannot fail for
        // want of them.
        player.Items.AddItem(task.itemID, task.itemCount, null, StatisticTag.NONE, ProcessMethod.NoCheck);
        int had = player.Items.ItemCount(task.itemID);
        // The tap pays exactly the task's count and completes the quest.
        EngineInput.Click(box.gameObject);
        Assert.Equal(QuestState.Complete, quest.state);
        Assert.Equal(had - task.itemCount, player.Items.ItemCount(task.itemID));
    }

    // Job 32
    [Fact]
    public void RoadEditModeAddsConfirmsAndCancelsPoints()
    {
        var player = TestGame.Start();
        EngineLoop.Frame(0.1f);
        var builder = player.Entities.GetEntity<EntityRoadBuilder>();
        var road = TheRoad.Instance;
        int coins = player.Items.Coins.Count;
        EngineInput.Click(builder.ViewGameObject);
        Assert.True(road.EditMode);
        // Clicks at x 0.5 and 3.5 on one row make a line of four cells, so four points, priced at
        // 4 as the window shows.
        EngineInput.Click(Ground(0.5f, 0.5f));
        EngineLoop.Frame(0.1f);
        EngineInput.Click(Ground(3.5f, 0.5f));
        EngineLoop.Frame(0.1f);
        Assert.Equal(4, road.Points.Count);
        var window = Window<UIRoadEditInterface>();
        Assert.Equal("4", window.PaymentText.text);
        Click(window.ConfirmButton.gameObject);
        // Confirming leaves edit mode, takes the 4 coins and tags the pathfinding node under the
        // road with 1.
        Assert.False(road.EditMode);
        Assert.Equal(coins - 4, (int)player.Items.Coins.Count);
        Assert.Equal(1U, AstarPath.active.GetNearest(new Vector3(3.5f, 0f, 0.5f)).node.Tag);
        EngineInput.Click(builder.ViewGameObject);
        // Going up the column from (3.5, 0.5) to (3.5, 2.5) adds two points, 6 in all, and
        // dragging the flag adds one more.
        EngineInput.Click(Ground(3.5f, 2.5f));
        EngineLoop.Frame(0.1f);
        Assert.Equal(6, road.Points.Count);
        EngineInput.Drag(road.GetComponentInChildren<RoadFlag>().gameObject, Ground(5.5f, 5.5f));
        Assert.Equal(7, road.Points.Count);
        // Cancel drops only the unconfirmed points and charges nothing.
        Click(window.CancelButton.gameObject);
        Assert.Equal(4, road.Points.Count);
        Assert.Equal(coins - 4, (int)player.Items.Coins.Count);
        // a line stops before a stored point that must not be deleted
        road.Points["3_0"].NotDeleted = true;
        // With the point keyed 3_0 kept, the line found from 1_0 counts 3 points and stops short
        // of it.
        Assert.Equal(3, road.GetLine(road.Points["1_0"]).Count);
        road.Points["3_0"].NotDeleted = false;
        EngineInput.Click(builder.ViewGameObject);
        // Selecting a point and pressing delete empties the road here, and the node's tag goes
        // back to 0.
        EngineInput.Click(Ground(1.5f, 0.5f));
        EngineInput.Click(road.DeleteButton.gameObject);
        Assert.Empty(road.Points);
        Assert.Equal(0U, AstarPath.active.GetNearest(new Vector3(3.5f, 0f, 0.5f)).node.Tag);
        // another window closes the editor: map clicks build nothing then
        GUIManager.Instanse.OpenWindow<UIStorageInterface>();
        EngineLoop.Frame(0.1f);
        Click(Ground(2.5f, 0.5f));
        Assert.Equal((false, 0), (road.EditMode, road.Points.Count));
    }

    // Job 33
    [Fact]
    public void TownUnitWalksNavigatorPath()
    {
        // The first animal gets a job so that it leaves its pen, and the test checks it has moved
        // by the end.
        var chicken = TestGame.Start().Entities.GetEntities<EntityAnimal>()[0];
        var penned = chicken.ViewObjectPosition;
        chicken.GetData<ComponentJobQueueData>().AddJob(ItemDatabase.instance[103]);
        var go = new GameObject("Walker");
        var unit = go.AddComponent<TownUnit>();
        unit.MoveAroundWithNavigator = true;
        unit.Speed = 2f;
        bool stopped = false;
        unit.OnStop += _u => stopped = true;
        // From the origin to (4, 0, 3) is 5 units, which at speed 2 takes at least 2.5 s. So the
        // unit is still moving after 1 s and has stopped within 0.01 of the goal after 5 s in all.
        Assert.True(unit.Move(new Vector3(4f, 0f, 3f)));
        EngineLoop.Run(1f);
        Assert.True(unit.IsMoving);
        EngineLoop.Run(4f);
        Assert.True(stopped);
        Assert.True((go.transform.position - new Vector3(4f, 0f, 3f)).magnitude < 0.01f);
        Assert.NotEqual(penned, chicken.ViewObjectPosition);
        // a road path of one point (start and goal in one cell)
        Assert.Equal(2, go.AddComponent<Pathfinding.RoadPathModifier>().OffsetPath(new List<Vector3> { Vector3.one }).Count);
    }

    // Job 34
    [Fact]
    public void CreatedAnimalShowsViewJoinsYardAndIsSaved()
    {
        var player = TestGame.Start();
        var chicken = (EntityAnimal)EntityBase.Create(EntityDatabase.instance[12], new Vector3(-6f, 0f, 0f));
        Assert.NotNull(chicken.ViewObjectCreate());
        EngineLoop.Frame(0.1f);
        // After one frame the view's EntityView points back to the entity, and the animal has a
        // yard.
        Assert.Same(chicken, chicken.ViewGameObject.GetComponent<EntityView>().Entity);
        Assert.NotNull(chicken.Yard);
        // The click and a second of play must write no exception to the error stream, and the
        // view's animator gets its Click flag.
        string errors = ConsoleOutput(() => { EngineInput.Click(chicken.ViewGameObject); EngineLoop.Run(1f); }, true);
        Assert.DoesNotContain("Exception", errors);
        Assert.True(chicken.ViewGameObject.GetComponent<Animator>().GetBool(Animator.StringToHash("Click")));
        // the higher priority's state wins
        chicken.StateChange(chicken.GetData<ComponentJobQueueData>(), EntityState.IDLE);
        chicken.StateChange(chicken.GetData<ComponentMapObjectData>(), EntityState.STATIC);
        Assert.Equal(EntityState.STATIC, chicken.CurrentEntityState);
        var position = chicken.ViewObjectPosition;
        var bakery = player.Entities.GetEntities<EntityBase>().First(_e => _e.EntityData.name == "bakery");
        bakery.ViewObjectPosition = new Vector3(-10f, 0f, 5f);
        // Moving the bakery's view before saving checks that a rebuild keeps both positions.
        player.Save(true, false);
        var entities = GameScene.Build().Entities;
        var loaded = entities.GetEntityByID(chicken.ID);
        Assert.Equal(12, loaded.EntityData.id);
        Assert.Equal(position, loaded.ViewObjectPosition);
        Assert.Equal(new Vector3(-10f, 0f, 5f), entities.GetEntityByID(bakery.ID).ViewObjectPosition);
        // a view under a parent entity keeps its local place, and an entity destroyed without its view leaves the camera
        loaded.Parent = entities.GetEntityByID(bakery.ID);
        loaded.ViewObjectDestroy();
        Assert.Equal(position, loaded.ViewObjectPosition);
        loaded.ViewObjectCreate();
        loaded.Destroy(false, false);
        // OnClickEntity is a private static field of GameCamera read through reflection; after
        // Destroy none of its handlers may target the destroyed entity.
        var clicks = (Delegate)typeof(GameCamera).GetField("OnClickEntity", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        Assert.DoesNotContain(clicks.GetInvocationList(), _d => ReferenceEquals(_d.Target, loaded));
    }

    // Job 35
    [Fact]
    public void BubbleOverEntityScalesHidesAndForwardsTap()
    {
        var player = TestGame.Start();
        EngineLoop.Frame(0.1f);
        var storage = player.Entities.GetEntity<EntityStorage>();
        Bubbles.ShowIcon(storage.BubbleNode, null, 0f, null);
        EngineLoop.Frame(0.1f);
        var group = storage.BubbleNode.GetComponentInChildren<BubbleGroup>();
        // After a frame the bubble group over the storage is scaled to 1.5.
        Assert.Equal(1.5f, group.transform.localScale.x, 3);
        // Tapping the first button opens the storage window, and hiding the main UI hides the
        // whole bubble node.
        EngineInput.Click(group.GetBubbles<BubbleButton>()[0].gameObject);
        Assert.True(Window<UIStorageInterface>().IsOpened);
        UIEventManager.SetMainUIHidden(true);
        Assert.False(storage.BubbleNode.gameObject.activeSelf);
        // The main UI is shown again so later tests do not start with it hidden.
        UIEventManager.SetMainUIHidden(false);
    }
}
