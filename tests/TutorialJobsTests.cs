/*
 * Builds tutorials in code, one stage at a time, and checks that each kind of stage does its job
 * in the running game. The tests cover autostart and play counts from JSON, lessons, and camera,
 * window, item, entity, boat, target and flow stages. They also cover wait-for conditions,
 * parallel branches and weak tutorials. Add creates one Tutorial per test and appends stages in
 * call order, Target adds a target-picking stage ahead of the stages that use it, and Begin links
 * and starts them once all are added. Dispose stops the tutorial and puts back the static UI state
 * some stages change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CinemaDirector;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tutorial;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static TestGame;

public class TutorialJobsTests : IDisposable
{
    /// <summary>
    /// JSON files found under Data next to the test assembly, handed to GameScene.Build or Spawn to
    /// place a tutorial prefab.
    /// </summary>
    static readonly string OnceJson = Path.Combine(AppContext.BaseDirectory, "Data", "TutorialJobsOnce.json");
    static readonly string CloseJson = Path.Combine(AppContext.BaseDirectory, "Data", "TutorialJobsClose.json");
    /// <summary>
    /// The tutorial that Add builds for this test; xUnit makes a new instance for each test, so
    /// this starts null every time.
    /// </summary>
    Tutorial tut;

    /// <summary>
    /// Runs after each test, failed ones too: it stops the tutorial and undoes the hidden main UI
    /// and disabled quest notifications that stages leave in static state.
    /// </summary>
    public void Dispose()
    {
        if (tut != null) tut.Stop();
        UIEventManager.SetMainUIHidden(false);
        UIQuestNotification.IsEnabled = true;
    }

    static Player P { get { return Player.Current; } }
    /// <summary>
    /// Turns an entity number into the id GetEntityByID takes by setting EntityID.DefaultFlag on
    /// it; the ushort cast keeps the low 16 bits.
    /// </summary>
    static ushort Id(int n) { return (ushort)(EntityID.DefaultFlag | n); }
    static EntityBase Entity(int n) { return P.Entities.GetEntityByID(Id(n)); }
    static bool Opened<T>() where T : WindowBase { return GUIManager.IsWindowOpened<T>(); }

    /// <summary>
    /// Places an entity of the given data at x, 0, z and makes its view, so it can be clicked at
    /// once.
    /// </summary>
    static EntityBase Spawn(int data, float x, float z)
    {
        EntityBase e = EntityBase.Create(EntityDatabase.instance[data], new Vector3(x, 0, z));
        e.ViewObjectCreate();
        return e;
    }

    /// <summary>
    /// Creates the tutorial with key "tests" on first use, then adds the stage component on the
    /// tutorial's object. It runs set on the stage before the stage joins Stages, and returns it so
    /// a later stage can refer to it.
    /// </summary>
    T Add<T>(Action<T> set = null) where T : TutorialStage
    {
        if (tut == null)
        {
            tut = new GameObject("Tutorial").AddComponent<Tutorial>();
            tut.SavegameKey = "tests";
        }
        T stage = tut.gameObject.AddComponent<T>();
        if (set != null) set(stage);
        tut.Stages.Add(stage);
        return stage;
    }

    /// <summary>
    /// Adds a stage that picks targets of the given kind, ordered left to right; in these tests the
    /// stages after it act on what it picks.
    /// </summary>
    TutorialActionSetTarget Target(TutorialActionSetTarget.SortType type, params ushort[] data)
    {
        return Add<TutorialActionSetTarget>(s => { s.Type = type; s.Data = data; s.Order = TutorialActionSetTarget.OrderType.LeftToRight; });
    }

    void Begin()
    {
        tut.RefreshLinks();
        tut.Begin();
    }

    // Job 36: tutorial runtime core
    [Fact]
    public void TutorialJobs36_AutoStartsOnceRunsStagesInOrderCountsPlaysAndBlocksSaving()
    {
        // OnceJson places a tutorial that starts by itself on load. At that point item 101 stands
        // at 11, the first stage waits on items, one play is counted, and the save is vetoed.
        Player player = TestGame.Start(OnceJson);
        tut = Object.FindObjectsOfType<Tutorial>().Single();
        Assert.True(tut.IsPlaying());
        Assert.Equal(11, Count(101));
        Assert.IsType<TutorialConditionItems>(tut.Stage);
        Assert.Equal(1, Tutorials.PlayCount(tut));
        player.Save(false, false);
        Assert.False(File.Exists(player.SavePath));

        // Nine more bring 101 to 20, which completes the tutorial; item 2 then stands at 11, and
        // the save now goes through.
        Give(101, 9);
        Assert.False(tut.IsPlaying());
        Assert.Equal(11, Count(2));
        player.Save(false, false);

        // After rebuilding from that save, TryBegin does not start a tutorial already played,
        // while Begin forces it, counting a second play and giving item 2 again.
        GameScene.Build(OnceJson);
        tut = Object.FindObjectsOfType<Tutorial>().Single();
        tut.TryBegin();
        Assert.False(tut.IsPlaying());
        Assert.Equal(1, Tutorials.PlayCount(tut));
        tut.Begin();
        Assert.Equal(2, Tutorials.PlayCount(tut));
        Assert.Equal(12, Count(2));
    }

    // Job 37: scripted lessons (job start on a field, speed-up of a construction site)
    [Fact]
    public void TutorialJobs37_JobStartAndSpeedUpLessonsLeadThroughTheGame()
    {
        TestGame.Start();
        ItemData wheat = ItemDatabase.instance[101];
        EntityBase field = Entity(6);
        EntityBase site = Spawn(17, 20, 20);
        EngineLoop.Frame(0.1f);
        // The lesson starts a wheat job on field 6 by dragging the seed, waits 0.2 s, speeds up
        // the site (with DropUnfinished off for it), then collects from the field.
        Target(TutorialActionSetTarget.SortType.ByID, Id(6));
        Add<TutorialPrefabJobStart>(s => { s.Item = wheat; s.TextAction = new StringLocale("Drag the seed"); });
        Add<TutorialActionWait>(s => s.Seconds = 0.2f);
        Target(TutorialActionSetTarget.SortType.ByID, site.ID).DropUnfinished = false;
        Add<TutorialPrefabSpeedup>(s => { s.TextNoJobs = new StringLocale("tutorial_hello"); s.TextTap = new StringLocale("Tap the site"); });
        Target(TutorialActionSetTarget.SortType.ByID, Id(6));
        Add<TutorialPrefabJobCollect>();
        Begin();
        Assert.IsType<TutorialPrefabJobStart>(tut.Stage);

        // Clicking the field opens its feed, and the seed's item object must be an arrow target
        // before the drag.
        Click(field.ViewGameObject);
        GameObject seed = UIFeedBase.GetItemObject(wheat);
        Assert.NotNull(Object.FindObjectsOfType<FloatingElement>().Single().GetTarget(t => t.gameObject == seed));
        // After the drag the field has a job, and the 0.3 s covers the wait stage.
        EngineInput.Drag(seed, field.ViewGameObject);
        EngineLoop.Run(0.3f);
        Assert.True(field.GetData<ComponentJobQueueData>().GotJob());
        Assert.IsType<TutorialPrefabSpeedup>(tut.Stage);
        // the lesson's first text comes while the sowing text's window is closing
        EngineLoop.Run(0.3f);
        Assert.Equal((true, "Tap the site"), (UITutorialInterface.IsOpen(), Label(Window<UITutorialInterface>(), "text")));

        // Clicking the site brings up the speed-up button, which becomes an arrow target; pressing
        // it takes item 2 from 10 to 9.
        Click(site.ViewGameObject);
        Assert.NotNull(UISpeedUpButton.Current);
        Assert.Contains(Object.FindObjectsOfType<FloatingElement>(), f => f.GetTarget(t => t == UISpeedUpButton.Current.transform) != null);
        Click(UISpeedUpButton.Current.gameObject);
        Assert.Equal(9, Count(2));
        EngineLoop.Run(0.3f);
        Assert.True(UITutorialInterface.IsOpen());
        // Finishing the field's job and clicking the site again turns data 17 into 16 and moves
        // the lesson on to collecting.
        field.GetData<ComponentJobQueueData>().DoCurrentJob();
        Click(site.ViewGameObject);
        Assert.Equal(16, P.Entities.GetEntityByID(site.ID).EntityData.id);
        Assert.IsType<TutorialPrefabJobCollect>(tut.Stage);

        // Dragging the collect object (GetItemObject(null)) onto the field ends the tutorial.
        Click(field.ViewGameObject);
        EngineInput.Drag(UIFeedBase.GetItemObject(null), field.ViewGameObject);
        Assert.False(tut.IsPlaying());
    }

    // Job 38: camera and input stages
    [Fact]
    public void TutorialJobs38_CameraStagesMoveZoomSwitchAndRestrictInput()
    {
        TestGame.Start();
        EntityBase storage = Entity(1);
        // A camera inside the storage's view, for SetCamera to switch to, since the target is the
        // storage.
        Camera inner = new GameObject("StorageCamera").AddComponent<Camera>();
        inner.transform.SetParent(storage.ViewObjectTransform, false);
        Target(TutorialActionSetTarget.SortType.ByID, Id(1));
        // Instant puts the camera on the storage at once; the zoom stage then leaves zoom at 0,
        // and Ctrl restricts all input.
        Add<TutorialActionCameraMove>(s => { s.Instant = true; s.Zoom = GameCamera.ZoomLevel.Normal; });
        Add<TutorialActionCameraZoom>(s => s.Zoom = GameCamera.ZoomLevel.Close);
        Add<TutorialActionSetCamera>();
        Add<TutorialActionCtrl>();
        Add<TutorialActionCameraMoveAt>(s => { s.CameraTransformPosition = new Vector3(3, 0, 3); s.Duration = 1f; });
        Add<TutorialActionSetCamera>(s => s.SetMode = TutorialActionSetCamera.Mode.Reset);
        Begin();
        GameCamera camera = GameCamera.instance;
        Assert.Equal(storage.ViewObjectTransform.position, camera.transform.position);
        Assert.Equal(0f, camera.zoom);
        Assert.Same(inner, camera.CameraActive);
        Assert.Equal(GameCamera.Restrictions.Everything, GameCamera.GetRestrictions());
        // With everything restricted a click on field 6 opens nothing, but the target storage
        // still opens its window.
        Click(Entity(6).ViewGameObject);
        Assert.False(Opened<UISowingInterface>());
        Click(storage.ViewGameObject);
        Assert.True(Opened<UIStorageInterface>());

        // MoveAt takes 1 s to reach (3, 0, 3). The reset then brings back the main camera and
        // lifts the restrictions, and the tutorial ends.
        EngineLoop.Run(1.5f);
        Assert.Equal(new Vector3(3, 0, 3), camera.transform.position);
        Assert.False(tut.IsPlaying());
        Assert.Same(camera.camera, camera.CameraActive);
        Assert.Equal(GameCamera.Restrictions.None, GameCamera.GetRestrictions());
    }

    // Job 39: window and dialog stages
    [Fact]
    public void TutorialJobs39_WindowStagesShowDialogsOpenCloseAndBlockWindows()
    {
        TestGame.Start();
        var opened = new List<Type>();
        // Counts each window opening through the static event; the handler is removed again before
        // the asserts.
        Action<WindowBase> onOpen = w => opened.Add(w.GetType());
        GUIManager.OnWindowOpened += onOpen;
        TypeSerialized storageType = new TypeSerialized { TypeName = "UIStorageInterface" };
        Add<TutorialStageDialog>(s => s.Text = new StringLocale("tutorial_hello"));
        // The storage opens, closes, is blocked, and then the second open is refused, so it opens
        // only once.
        Add<TutorialActionOpenWindow>(s => s.Type = storageType);
        Add<TutorialActionUIClose>();
        Add<TutorialActionBlockWindow>(s => s.Type = storageType);
        Add<TutorialActionOpenWindow>(s => s.Type = storageType);
        Add<TutorialActionMainUI>(s => s.Show = false);
        Add<TutorialActionQuestNotificationEnable>(s => s.IsEnabled = false);
        Add<TutorialStageDialog>(s => { s.Text = new StringLocale("tutorial_bye"); s.DoNotWait = true; });
        Add<TutorialStageDialogClose>();
        Add<TutorialActionPause>();
        Begin();
        // The first dialog waits for Next. After it, the rest, the non-waiting dialog included,
        // runs on to the pause.
        Assert.True(UITutorialInterface.IsOpen());
        Assert.IsType<TutorialStageDialog>(tut.Stage);

        Click(UITutorialInterface.NextButton.gameObject);
        EngineLoop.Run(0.5f);
        GUIManager.OnWindowOpened -= onOpen;
        Assert.IsType<TutorialActionPause>(tut.Stage);
        Assert.Equal(1, opened.Count(t => t == typeof(UIStorageInterface)));
        Assert.False(Opened<UIStorageInterface>());
        Assert.False(UITutorialInterface.IsOpen());
        Assert.True(UIEventManager.IsUIHidden);

        // Stopping brings back neither the main UI nor quest notifications: the UI is shown here
        // by hand, and notifications stay off until Dispose.
        tut.Stop();
        UIEventManager.SetMainUIHidden(false);
        Assert.False(UIQuestNotification.IsVisible);
        // With the blocking tutorial stopped the storage opens again, and the tutorial from
        // CloseJson closes it within a frame.
        Assert.True(GUIManager.Instanse.OpenWindow<UIStorageInterface>().IsOpened);
        GameScene.Spawn(CloseJson).GetComponent<Tutorial>().Begin();
        EngineLoop.Frame(0.1f);
        Assert.False(Opened<UIStorageInterface>());
    }

    // Job 40: player items and progress stages
    [Fact]
    public void TutorialJobs40_PlayerStagesGiveAndTakeItemsExpClicksAndPokeQuests()
    {
        TestGame.Start();
        QuestData pending = null;
        Action<QuestData> onPending = q => pending = q;
        // A static event; its handler comes off again after the run.
        CBQuestManager.OnQuestPending += onPending;
        // Gives 50 of 101 and 5 of item 1, then with AddMode off takes 102 down to none. It then
        // hides the main UI, gives experience, restores clicker 3 and pokes the quests.
        Add<TutorialActionGiveItem>(s => s.Items = new[] { new Item(101, 50), new Item(1, 5) });
        Add<TutorialActionGiveItem>(s => { s.AddMode = false; s.Items = new[] { new Item(102, 5) }; });
        Add<TutorialActionMainUI>(s => s.Show = false);
        Add<TutorialActionGiveExp>();
        Add<TutorialActionClickerRestore>(s => s.ClickerID = 3);
        Add<TutorialActionPokeQuests>();
        Begin();
        EngineLoop.Run(3f);
        CBQuestManager.OnQuestPending -= onPending;
        // Item 101 goes from 6 to 56 and item 1 from 200 to 205. The experience reaches level 2,
        // clicker 3 reads 7, and the poke makes the first-harvest quest pending.
        Assert.Equal(56, Count(101));
        Assert.Equal(205, Count(1));
        Assert.Equal(0, Count(102));
        Assert.Equal(2, P.level);
        Assert.Equal("7", P.Clickers.Serialize()["3"].ToString());
        Assert.Equal("quest_first_harvest", pending.name);
        Assert.False(tut.IsPlaying());
    }

    // Job 41: entity and job stages
    [Fact]
    public void TutorialJobs41_EntityStagesSpawnReplaceDestroyAndRunJobs()
    {
        TestGame.Start();
        // The first stages all act on field 6: a wheat job, collecting its drop, replacing it with
        // data 15 and setting it static. Then a customer of data 18 is spawned, made the target,
        // greets and is destroyed; the money animation goes ripe; and a site of data 17 is spawned
        // and unpacked.
        Target(TutorialActionSetTarget.SortType.ByID, Id(6));
        Add<TutorialActionJobAdd>(s => s.Job = Resources.Load<ItemData>("Items/wheat"));
        Add<TutorialActionCollectDrop>();
        Add<TutorialActionReplace>(s => s.ReplaceType = EntityDatabase.instance[15]);
        Add<TutorialActionChangeState>(s => s.NewState = EntityState.STATIC);
        Add<TutorialActionSpawn>(s => { s.Entity = EntityDatabase.instance[18]; s.SetTarget = true; s.Position = new Vector3(4, 0, 4); });
        Add<TutorialActionPlayHello>(s => { s.Customer = EntityDatabase.instance[18]; s.item = ItemDatabase.instance[101]; });
        Add<TutorialActionDestroy>();
        Add<TutorialActionPlayMoneyAnimation>(s => s.state = MoneyTreeState.Ripe);
        Add<TutorialActionSpawn>(s => { s.Entity = EntityDatabase.instance[17]; s.SetTarget = true; s.Position = new Vector3(20, 0, 20); });
        Add<TutorialActionUnpack>();
        Begin();
        // Collecting the drop takes 101 from 6 to 8, and the replaced entity keeps id 6 and has a
        // view.
        Assert.Equal(8, Count(101));
        Assert.Equal(15, Entity(6).EntityData.id);
        Assert.NotNull(Entity(6).ViewGameObject);
        Assert.Equal(EntityState.STATIC, Entity(6).CurrentEntityState);
        EntityBase customer = P.Entities.GetEntities(EntityDatabase.instance[18]).Single();
        Assert.True(customer.ViewGameObject.GetComponentInChildren<Animator>().GetBool(Animator.StringToHash("Hello")));
        // The destroy stage is still running here; 1.5 s later the customer is gone.
        Assert.IsType<TutorialActionDestroy>(tut.Stage);

        EngineLoop.Run(1.5f);
        Assert.Empty(P.Entities.GetEntities(EntityDatabase.instance[18]));
        Assert.True(EntityDaily.Current.ViewGameObject.GetComponentInChildren<Animator>().GetBool(Animator.StringToHash("Ripe")));
        // Unpacking turned the new site into data 16, the only such entity apart from entity 11.
        Assert.Single(P.Entities.GetEntities(EntityDatabase.instance[16]), e => e.ID != Id(11));
        Assert.False(tut.IsPlaying());
    }

    // Job 42: boat and ancient stages
    [Fact]
    public void TutorialJobs42_BoatStagesFollowLoadingTripAndRewardThenAncientResearch()
    {
        TestGame.Start();
        var quests = P.BoatQuests;
        // Only the first boat quest is kept and its task's items are given, so one crate can be
        // filled.
        quests.ActiveQuests.RemoveRange(1, quests.ActiveQuests.Count - 1);
        Give(quests.ActiveQuests[0].tasks[0].itemID, quests.ActiveQuests[0].tasks[0].itemCount);
        EntityAncient ancient = (EntityAncient)Spawn(19, -15, 10);
        Add<TutorialActionBoatBoxInit>();
        Add<TutorialActionBoatSend>();
        Add<TutorialActionBoatPath>();
        Add<TutorialActionBoatReturn>();
        Add<TutorialActionBoatGotReward>();
        Add<TutorialActionResetBoatRewards>(s => s.Bonuses.Add(new Item(1, 30)));
        Add<TutorialActionAncientResearch>(s => s.Ancient = EntityDatabase.instance[19]);
        Begin();
        // Box init shows the first crate and keeps the second hidden.
        BoatBoxes[] boxes = DeskShipController.Instance.GetComponentsInChildren<BoatBoxes>(true);
        GameObject box = boxes[0].gameObject;
        Assert.True(box.activeSelf);
        Assert.False(boxes[1].gameObject.activeSelf);
        Assert.IsType<TutorialActionBoatSend>(tut.Stage);

        // Tapping the crate sends the boat. The path stage passes at once and the return stage
        // waits, and after 12 s the boat is back.
        Click(box);
        Assert.False(Boat.instance.available);
        Assert.IsType<TutorialActionBoatReturn>(tut.Stage);
        EngineLoop.Run(12f);
        Assert.IsType<TutorialActionBoatGotReward>(tut.Stage);
        int coins = Count(1);
        // Tapping entity 2 gives coins, and the reset leaves one bonus of 30 of item 1.
        Click(Entity(2).ViewGameObject);
        Assert.True(Count(1) > coins);
        Assert.Equal(30, (int)quests.BonusList.Single().Count);
        Assert.IsType<TutorialActionAncientResearch>(tut.Stage);

        // Clicking the ancient researches it and clears its rewards, which ends the tutorial.
        Click(ancient.ViewGameObject);
        Assert.False(ancient.HaveRewards);
        Assert.False(tut.IsPlaying());
    }

    // Job 43: target, arrow and visual stages
    [Fact]
    public void TutorialJobs43_TargetStagesPickEntitiesShowArrowsBubblesAndAnimations()
    {
        TestGame.Start();
        EntityBase chicken = Entity(9);
        GameObject marker = new GameObject("Marker");
        Cutscene cutscene = new GameObject("Cutscene").AddComponent<Cutscene>();
        cutscene.Duration = 1f;
        // Targets are entities of data 12, which here is only entity 9; the marker is cloned as
        // the arrow prefab.
        Target(TutorialActionSetTarget.SortType.ByEntity, 12);
        Add<TutorialActionArrowPrefab>(s => s.Prefab = marker);
        Add<TutorialActionArrow>();
        Add<TutorialActionShowBubble>();
        Add<TutorialActionPlayAnim>(s => { s.UsageMode = TutorialActionPlayAnim.Mode.Trigger; s.AnimationName = "Peck"; });
        Add<TutorialActionSetUITarget>(s => s.Data = new[] { marker });
        // A point one unit right of the chicken, which the move stage walks it to.
        Vector3 to = chicken.ViewObjectTransform.position + Vector3.right;
        Add<TutorialActionMove>(s => s.Target = to);
        Add<TutorialActionArrowPrefab>();
        Add<TutorialActionSetTargetDynamic>(s => s.ApplyArrow = true);
        Add<TutorialActionPlayFirework>();
        Add<TutorialActionPlayCutscene>(s => s.Target = cutscene);
        Add<TutorialActionClearTarget>();
        Add<TutorialActionMove>();
        Add<TutorialActionMovePath>(s => s.Path = new GameObject("Path").AddComponent<BezierPath>());
        Begin();
        Assert.Equal(new[] { chicken }, tut.Targets);
        Assert.Equal(new[] { marker }, tut.UITargets);
        // The arrow floats over the chicken, a marker clone exists, the chicken has a bubble, and
        // its animator has the Peck flag.
        Assert.Equal(chicken.ViewObjectTransform, Object.FindObjectsOfType<FloatingElement>().Single().GetTarget(t => true));
        Assert.NotNull(GameObject.Find("Marker(Clone)"));
        Assert.NotNull(chicken.ViewObjectTransform.GetComponentInChildren<BubbleGroup>());
        Assert.True(chicken.ViewGameObject.GetComponentInChildren<Animator>().GetBool(Animator.StringToHash("Peck")));
        Assert.IsType<TutorialActionMove>(tut.Stage);

        // After 3 s the chicken has reached the point, and the dynamic stage waits for a
        // DynamicTarget.
        EngineLoop.Run(3f);
        Assert.True((chicken.ViewObjectTransform.position - to).magnitude < 0.1f);
        Assert.IsType<TutorialActionSetTargetDynamic>(tut.Stage);
        GameObject dock = new GameObject("Dock");
        // Adding a DynamicTarget makes this object the UI and arrow target. The arrow-prefab stage
        // with no prefab removes the marker clone, and the fireworks' first child is active.
        dock.AddComponent<DynamicTarget>();
        Assert.Equal(new[] { dock }, tut.UITargets);
        Assert.Equal(dock.transform, Object.FindObjectsOfType<FloatingElement>().Single().GetTarget(t => true));
        Assert.Null(GameObject.Find("Marker(Clone)"));
        Assert.True(GameObject.Find("FestivalFireworks").transform.GetChild(0).gameObject.activeSelf);
        Assert.IsType<TutorialActionPlayCutscene>(tut.Stage);

        // The 1 s cutscene runs out within 1.5 s; the move and path stages after it leave the
        // tutorial done with no UI targets.
        EngineLoop.Run(1.5f);
        Assert.False(tut.IsPlaying());
        Assert.Empty(tut.UITargets);
    }

    // Job 44: flow control stages
    [Fact]
    public void TutorialJobs44_FlowStagesWaitJumpRunCodeSaveAndSwitchWeakness()
    {
        Player player = TestGame.Start();
        int runs = 0;
        // GoTo jumps to the pause, so the second Execute never runs and runs stays 1.
        Add<TutorialActionExecute>(s => s.Action = () => runs++);
        Add<TutorialActionWait>(s => s.Seconds = 1f);
        Add<TutorialActionConditionsEnd>();
        Add<TutorialActionSave>();
        Add<TutorialActionSetWeak>();
        Add<TutorialActionTapjoyTrack>();
        TutorialActionGoTo goTo = Add<TutorialActionGoTo>();
        Add<TutorialActionExecute>(s => s.Action = () => runs += 10);
        goTo.Target = Add<TutorialActionPause>();
        Begin();
        // Right after Begin only the first Execute has run and the wait holds, yet the tutorial
        // already counts as weak: no play is counted and saving goes through.
        Assert.Equal(1, runs);
        Assert.True(tut.IsWeak);
        Assert.Equal(0, Tutorials.PlayCount(tut));
        player.Save(false, false);
        Assert.True(File.Exists(player.SavePath));
        // The file is deleted so that the save found later is the one the Save stage writes.
        File.Delete(player.SavePath);

        // Half a second in, the 1 s wait still holds. A second later the Save stage has written a
        // play count of 1 under "tests", though PlayCount reads 0 while weak.
        EngineLoop.Run(0.5f);
        Assert.IsType<TutorialActionWait>(tut.Stage);
        EngineLoop.Run(1f);
        Assert.Contains("\"tests\":1", File.ReadAllText(player.SavePath).Replace(" ", ""));
        Assert.IsType<TutorialActionPause>(tut.Stage);
        Assert.Equal(1, runs);
        Assert.True(tut.IsWeak);
        Assert.Equal(0, Tutorials.PlayCount(tut));
    }

    // Job 45: wait-for conditions
    [Fact]
    public void TutorialJobs45_ConditionsCompleteWhenTheirConditionHolds()
    {
        TestGame.Start();
        // A button under the main interface, for the click-UI condition.
        Button button = new GameObject("Button").AddComponent<Button>();
        button.transform.SetParent(UIMainInterface.MainInterface.transform, false);
        // A second one-stage tutorial for the play-count condition; it is begun only later.
        Tutorial other = new GameObject("Other").AddComponent<Tutorial>();
        other.SavegameKey = "other";
        other.Stages.Add(other.gameObject.AddComponent<TutorialActionPokeQuests>());
        Target(TutorialActionSetTarget.SortType.ByID, Id(6));
        Add<TutorialStageClickEntity>();
        Add<TutorialConditionWindowOpened>(s => s.Target = GUIManager.Instanse.GetWindow<UIStorageInterface>());
        Add<TutorialConditionNoWindows>();
        Add<TutorialConditionItems>(s => s.Required = new[] { new Item(101, 20) });
        Add<TutorialConditionOnLevel>(s => { s.Level = 2; s.WaitForAnimation = false; });
        Add<TutorialConditionEntityGot>(s => { s.Entity = EntityDatabase.instance[17]; s.IncludeNotComplete = true; s.Count = 2; });
        Target(TutorialActionSetTarget.SortType.ByID, Id(1), Id(7));
        Add<TutorialConditionEvent>(s => { s.TargetType = new TypeSerialized { TypeName = "Mimenia.SDK.Entities.ComponentJobQueueData" }; s.EventName = "OnDropClaimed"; s.Type = TutorialConditionEvent.EventType.AnyTarget; });
        Add<TutorialConditionEvent>(s => { s.TargetType = new TypeSerialized { TypeName = "Mimenia.SDK.Entities.ComponentJobQueueData" }; s.EventName = "OnGlobalDropsClaimed"; });
        Add<TutorialConditionPlayCount>(s => { s.Target = other; s.Type = TutorialConditionPlayCount.ConditionType.Played; });
        Add<TutorialCheckQuestNotification>();
        Add<TutorialConditionClickUI>(s => s.UIElement = button);
        Add<TutorialConditionPortQuestDone>(s => { s.ManagerType = new TypeSerialized { TypeName = "Mimenia.SDK.Quests.QuestManagerBoard" }; s.AddLackingItems = true; });
        Add<TutorialActionPause>();
        Begin();

        // Each step below meets just the current stage's condition, then checks that the next one
        // is waiting.
        Click(Entity(6).ViewGameObject);
        Assert.IsType<TutorialConditionWindowOpened>(tut.Stage);
        Click(Entity(1).ViewGameObject);
        Assert.IsType<TutorialConditionNoWindows>(tut.Stage);
        GUIManager.Instanse.CloseAllWindows();
        // Closing all windows meets the no-windows condition within the half second.
        EngineLoop.Run(0.5f);
        Assert.IsType<TutorialConditionItems>(tut.Stage);
        // Fourteen more take 101 from 6 to 20.
        Give(101, 14);
        Assert.IsType<TutorialConditionOnLevel>(tut.Stage);
        // Ten of item 3 reach level 2.
        Give(3, 10);
        Assert.IsType<TutorialConditionEntityGot>(tut.Stage);
        // Two sites are required, unfinished ones counted, so one is not enough.
        Spawn(17, 20, 20);
        Assert.IsType<TutorialConditionEntityGot>(tut.Stage);
        Spawn(17, 24, 20);
        Assert.IsType<TutorialConditionEvent>(tut.Stage);
        // One drop claim on field 7 meets both event conditions: OnDropClaimed from any target,
        // then OnGlobalDropsClaimed.
        ComponentJobQueueData field = Entity(7).GetData<ComponentJobQueueData>();
        field.AddJob(ItemDatabase.instance[101]);
        field.DoCurrentJob();
        field.ClaimDropAll(true);
        Assert.IsType<TutorialConditionPlayCount>(tut.Stage);
        other.RefreshLinks();
        other.Begin();
        Assert.IsType<TutorialConditionClickUI>(tut.Stage);
        // Ready board quests are dropped and the first left is completed before the button is
        // clicked.
        P.BoardQuests.ActiveQuests.RemoveAll(q => q.ready);
        P.BoardQuests.complete(P.BoardQuests.ActiveQuests[0]);
        Click(button.gameObject);
        Assert.IsType<TutorialConditionPortQuestDone>(tut.Stage);
        // After the arrival, the pending reward and one more 101, the port-quest condition is met
        // and a board quest is ready.
        P.BoardQuests.OnTransportArrive();
        P.BoardQuests.DropPendingReward();
        Give(101, 1);
        Assert.IsType<TutorialActionPause>(tut.Stage);
        Assert.Contains(P.BoardQuests.ActiveQuests, q => q.ready);
    }

    // Rules: TryContinue moves on only from a complete stage; parallel branches with and without AnyIsFine
    [Fact]
    public void TutorialJobsFlow_TryContinueWaitsForCompletionAndParallelBranchesJoin()
    {
        TestGame.Start();
        Add<TutorialConditionItems>(s => s.Required = new[] { new Item(101, 20) });
        // AnyIsFine finishes the parallel when one branch finishes; without it, every branch must.
        // Each branch is a prefab holding one items condition.
        TutorialParallel any = Add<TutorialParallel>(s => s.AnyIsFine = true);
        any.AddStage<TutorialPrefab>().AddStage<TutorialConditionItems>().Required = new[] { new Item(103, 1) };
        any.AddStage<TutorialPrefab>().AddStage<TutorialConditionItems>().Required = new[] { new Item(104, 1) };
        TutorialParallel all = Add<TutorialParallel>();
        all.AddStage<TutorialPrefab>().AddStage<TutorialConditionItems>().Required = new[] { new Item(103, 2) };
        all.AddStage<TutorialPrefab>().AddStage<TutorialConditionItems>().Required = new[] { new Item(104, 2) };
        Add<TutorialActionGiveItem>(s => s.Items = new[] { new Item(2, 1) });
        Begin();
        // TryContinue does not leave the items condition while 101 is short of 20.
        tut.TryContinue();
        Assert.IsType<TutorialConditionItems>(tut.Stage);
        Give(101, 14);
        Assert.Same(any, tut.Stage);

        // One 104 finishes a branch of any, so any completes; a second 104 meets one branch of
        // all, and the stage stays there.
        Give(104, 1);
        Assert.Same(all, tut.Stage);
        Give(104, 1);
        Assert.Same(all, tut.Stage);
        // Two 103 finish the last branch, and the closing stage takes item 2 from 10 to 11.
        Give(103, 2);
        Assert.False(tut.IsPlaying());
        Assert.Equal(11, Count(2));
    }

    // Rules: weak tutorials and play counts
    [Fact]
    public void TutorialJobsFlow_WeakTutorialsNeitherCountNorBlockSavingAndBeginTwiceCountsOnce()
    {
        Player player = TestGame.Start();
        Add<TutorialActionPause>();
        Begin();
        // A second Begin while playing keeps the tutorial in Active and still counts one play.
        tut.Begin();
        Assert.Contains(tut, TutorialBase.Active);
        Assert.Equal(1, Tutorials.PlayCount(tut));
        player.Save(false, false);
        Assert.False(File.Exists(player.SavePath));

        // While weak it counts no play and lets the save through; turned back, the play counts
        // again, and Stop keeps that count.
        tut.IsWeak = true;
        Assert.Equal(0, Tutorials.PlayCount(tut));
        player.Save(false, false);
        Assert.True(File.Exists(player.SavePath));
        tut.IsWeak = false;
        Assert.Equal(1, Tutorials.PlayCount(tut));
        tut.Stop();
        Assert.Equal(1, Tutorials.PlayCount(tut));

        // A tutorial with no stages does not play and counts nothing.
        Tutorial empty = new GameObject("Empty").AddComponent<Tutorial>();
        empty.SavegameKey = "empty";
        empty.Begin();
        Assert.False(empty.IsPlaying());
        Assert.Equal(0, Tutorials.PlayCount(empty));

        Begin();
        // Destroy takes a playing tutorial out of Active.
        tut.Destroy();
        Assert.DoesNotContain(tut, TutorialBase.Active);
    }
}
