/*
 * xUnit tests that start a fresh test game for each test, drive its UI windows with simulated
 * clicks, drags and frame steps, and then check callback counters, labels, item counts and entity
 * job queues. The constructor sends the console streams to string writers before the game starts,
 * so all log and error text from a test is captured. Dispose closes every window, restores the
 * console, echoes the captured errors and fails the test if anything reached stderr. The small
 * helpers shorten lookups of window list entries, entities by their data name, and an entity's job
 * queue data.
 */
using System;
using System.IO;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class WindowJobsATests : IDisposable
{
    /// <summary>
    /// Taken at field initialisation, before the constructor swaps the streams, so Dispose can put
    /// the real writers back.
    /// </summary>
    readonly TextWriter stdout = Console.Out, stderr = Console.Error;
    /// <summary>
    /// output is searched by tests for log lines, such as the OpenURL line in the vote test; errors
    /// must stay empty for a test to pass.
    /// </summary>
    readonly StringWriter output = new StringWriter(), errors = new StringWriter();
    readonly Player player;

    public WindowJobsATests()
    {
        // Redirection comes before TestGame.Start, so anything the game writes while starting is
        // captured too.
        Console.SetOut(output);
        Console.SetError(errors);
        player = TestGame.Start();
    }

    public void Dispose()
    {
        // Windows are closed while the console is still redirected, so errors raised during
        // closing also count toward the empty-error check.
        GUIManager.Instanse.CloseAllWindows();
        Console.SetOut(stdout);
        Console.SetError(stderr);
        // The captured errors are copied to the real stderr before the assertion, so the text
        // stays visible when the assertion fails.
        stderr.Write(errors);
        // Any stderr output from the constructor, the test body or the closing of windows fails
        // the test here.
        Assert.Equal("", errors.ToString());
    }

    /// <summary>
    /// Returns the GameObject of the entry at _index in the window's getRecieptItems list; tests
    /// use it as a drag source or check whether it is active.
    /// </summary>
    static GameObject Element(UIFeedBase _window, int _index) { return _window.getRecieptItems.getElement(_index).gameObject; }

    /// <summary>
    /// Returns the first entity whose data name matches; First throws when there is none, so a
    /// missing entity fails the test.
    /// </summary>
    EntityBase Entity(string _name) { return player.Entities.GetEntities<EntityBase>().First(_e => _e.EntityData.name == _name); }

    /// <summary>
    /// The entity is looked up again on each call, so the data always comes from the player's
    /// current entity list.
    /// </summary>
    ComponentJobQueueData Jobs(string _name) { return Entity(_name).GetData<ComponentJobQueueData>(); }

    // Job 1: NPC dialog box
    [Fact]
    public void WindowJobsA01Dialog()
    {
        int yes = 0, later = 0;
        // The Later button is the one given the extra true; the end of the test expects that
        // closing the dialog without a click runs this callback.
        UIDialog.Show("Farmer", "Need wheat?", new UIDialog.ButtonInfo("Yes", () => yes++, UIDialog.ButtonType.Blue),
            new UIDialog.ButtonInfo("Later", () => later++, UIDialog.ButtonType.Red, true));
        var dialog = Window<UIDialog>();
        var buttons = dialog.Buttons.GetComponentsInChildren<UIDialogButton>();
        Assert.Equal("Need wheat?", dialog.DialogText.text);
        Assert.Equal(new[] { "Yes", "Later" }, buttons.Select(_b => _b.Text.text));
        Click(buttons[0].Button.gameObject);
        Assert.Equal((1, 0, false), (yes, later, dialog.IsOpened));
        // The assertions below read the same dialog object, so they assume Show reuses the window
        // opened above.
        UIDialog.Show("Farmer", "Bye", new UIDialog.ButtonInfo("Later", () => later++, UIDialog.ButtonType.Red, true));
        dialog.Close();
        EngineLoop.Frame(0.1f);
        Assert.Equal((1, 1, false), (yes, later, dialog.IsOpened));
    }

    // Job 2: tutorial speech window
    [Fact]
    public void WindowJobsA02TutorialSpeech()
    {
        int next = 0;
        // One frame is run after Show before the window and its label are read.
        UITutorialInterface.Show("Tap the field", () => next++, UITutorialInterface.TutorialPosition.BottomRight);
        EngineLoop.Frame(0.1f);
        var window = Window<UITutorialInterface>();
        Assert.True(UITutorialInterface.IsOpen());
        Assert.Equal("Tap the field", Label(window, "text"));
        EngineInput.Click(UITutorialInterface.NextButton.gameObject);
        // Running 0.3 s after the click gives the window time to close before IsOpen is checked.
        EngineLoop.Run(0.3f);
        Assert.Equal((1, false), (next, UITutorialInterface.IsOpen()));

        // three waiting dialogs in a row: each shows in turn, the tutorial ends only after the third Next
        var tutorial = new GameObject("Tutorial").AddComponent<Mimenia.SDK.Tutorial.Tutorial>();
        foreach (string text in new[] { "one", "two", "three" })
        {
            var dialog = tutorial.gameObject.AddComponent<Mimenia.SDK.Tutorial.TutorialStageDialog>();
            dialog.Text = new StringLocale(text);
            tutorial.Stages.Add(dialog);
        }
        // RefreshLinks is called once all stages have been added and before Begin.
        tutorial.RefreshLinks();
        tutorial.Begin();
        foreach (string text in new[] { "one", "two", "three" })
        {
            Assert.True(tutorial.IsPlaying());
            // Each stage's text must appear in the same tutorial window used above, one stage per
            // Next click.
            Assert.Equal((true, text), (UITutorialInterface.IsOpen(), Label(window, "text")));
            EngineInput.Click(UITutorialInterface.NextButton.gameObject);
            EngineLoop.Run(0.3f);
        }
        Assert.False(tutorial.IsPlaying());
    }

    // Job 3: yes/no confirmation
    [Fact]
    public void WindowJobsA03Confirm()
    {
        int yes = 0, no = 0;
        var confirm = Window<UIConfirmAction>();
        // The window is opened before Init; it is opened and initialised again before the second
        // click because Cancel closes it.
        confirm.Open();
        // Init receives a text key, and the next assertion expects its localised question text.
        confirm.Init(() => yes++, () => no++, "Plane_busy");
        Assert.Equal("The plane is busy", confirm.Question.text);
        Click(confirm.CancelButton.gameObject);
        Assert.Equal((0, 1, false), (yes, no, confirm.IsOpened));
        confirm.Open();
        confirm.Init(() => yes++, () => no++, "Plane_busy");
        Click(confirm.ConfirmButton.gameObject);
        Assert.Equal((1, 1, false), (yes, no, confirm.IsOpened));
    }

    // Job 4: rate-the-app request
    [Fact]
    public void WindowJobsA04Vote()
    {
        int voted = 0;
        UIVoteInterface.Show(() => voted++);
        var vote = Window<UIVoteInterface>();
        Assert.True(vote.IsOpened);
        // Voting runs the callback once, closes the window and writes an OpenURL line to the
        // captured stdout.
        Click(vote, "voteButton");
        Assert.Equal((1, false), (voted, vote.IsOpened));
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.mimenia.farm", output.ToString());
    }

    // Job 5: placeholder windows
    [Fact]
    public void WindowJobsA05Placeholders()
    {
        UIToursistNeedService.Show();
        foreach (WindowBase window in new WindowBase[] { Window<UINotEnoughResources>(), Window<UIOrders>(), Window<UIToursistNeedService>() })
        {
            window.Open();
            // Pressing every Button in these windows must leave them open; only Close, followed by
            // a frame, closes them.
            foreach (var button in window.GetComponentsInChildren<Button>())
                EngineInput.Click(button.gameObject);
            Assert.True(window.IsOpened);
            window.Close();
            EngineLoop.Frame(0.1f);
            Assert.False(window.IsOpened);
        }
    }

    // Job 6: plane (board) orders
    [Fact]
    public void WindowJobsA06PlaneOrders()
    {
        var orders = Window<UIOrdersInterface>();
        orders.Open();
        EngineLoop.Run(1f);
        // The quest selected when the window opens is the one the delete button is expected to
        // remove.
        var rejected = UIOrdersInterface.Selected;
        EngineInput.Click(Child(orders, "deleteButton"));
        EngineLoop.Run(1f);
        Assert.DoesNotContain(rejected, player.BoardQuests.ActiveQuests);
        // After the deletion, the quest at index 1 is expected to match the second UIOrderItem
        // row.
        var quest = player.BoardQuests.ActiveQuests[1];
        EngineInput.Click(Child(orders.GetComponentsInChildren<UIOrderItem>()[1], "button"));
        EngineLoop.Run(1f);
        Assert.Same(quest, UIOrdersInterface.Selected);
        Assert.Equal(quest.name.Localize(), Label(orders, "titleLabel"));
        // Counts are taken before the items are added, so equality after sending means exactly the
        // task amounts were used: owning 3 of an item that a task needs 4 of gives 7 after the add
        // and 3 again after the send.
        var owned = quest.tasks.Select(_task => Count(_task.itemID)).ToArray();
        foreach (var task in quest.tasks)
            player.Items.AddItem(task.itemID, task.itemCount, null, StatisticTag.NONE, ProcessMethod.NoCheck);
        EngineInput.Click(Child(orders, "sendButton"));
        EngineLoop.Run(1f);
        Assert.Equal(owned, quest.tasks.Select(_task => Count(_task.itemID)));
        Assert.Equal(QuestState.Complete, quest.state);
        Assert.DoesNotContain(quest, player.BoardQuests.ActiveQuests);
        Assert.False(orders.IsOpened);
        // the countdown of a waiting order, then none: the countdown stops
        orders.Open();
        EngineLoop.Run(1f);
        // true includes inactive children, since the bar may be hidden when nothing is counting
        // down.
        var bar = orders.GetComponentsInChildren<UIQuestProgressBar>(true)[0];
        bar.Active = true;
        bar.Init(player.BoardQuests.ActiveQuests.First(_q => _q.time > 0), 0, null, StatisticTag.REFRESH);
        // Passing null right after a timed quest has no assertion of its own; running 2 s
        // afterwards relies on Dispose failing the test if the bar logs any error.
        bar.Init(null, 0, null, StatisticTag.REFRESH);
        EngineLoop.Run(2f);
    }

    // Job 7: factory production
    [Fact]
    public void WindowJobsA07Factory()
    {
        var bakery = Entity("bakery");
        FactoryInterface.Show(bakery);
        EngineLoop.Run(0.5f);
        var factory = Window<FactoryInterface>();
        Assert.Equal("Bakery", Label(factory, "titleText"));
        // Dragging item 102's icon onto the bakery is expected to leave 5 of item 101 and make 102
        // the current job.
        EngineInput.Drag(FactoryInterface.GetItemObject(ItemDatabase.instance[102]), bakery.ViewGameObject);
        Assert.Equal(5, Count(101));
        Assert.Equal(102, Jobs("bakery").GetCurrentJob().ID);
        Assert.Equal("30s", Label(factory, "currnetJobTimeText"));
        EngineInput.Click(Child(factory, "speedUpButton"));
        // Speeding up is expected to spend item 2 down to 9 and leave a finished drop on the
        // bakery.
        Assert.Equal((9, true), (Count(2), Jobs("bakery").GotDrop()));
        Give(2, 6);
        EngineInput.Click(Child(Child(factory, "slot2").transform, "button"));
        Assert.Equal((3, 0), (Jobs("bakery").GetQueueSlots(), Count(2)));
        // With item 2 spent to 0 by the second slot, pressing the third slot is expected to open
        // the bank window.
        EngineInput.Click(Child(Child(factory, "slot3").transform, "button"));
        Assert.True(Window<UIBank>().IsOpened);
    }

    // Job 8: sow/harvest drag menu, the basket
    [Fact]
    public void WindowJobsA08HarvestBasket()
    {
        Jobs("field").AddJob(ItemDatabase.instance[101]);
        // Doing the job leaves a ready drop, so element 0 of the menu is available and dragging it
        // to the field harvests.
        Jobs("field").DoCurrentJob();
        UISowingInterface.Show(Entity("field"));
        var menu = Window<UISowingInterface>();
        Drag(Element(menu, 0), Entity("field").ViewGameObject);
        Assert.Equal((8, false, false), (Count(101), Jobs("field").GotDrop(), menu.IsOpened));
    }

    // Job 9: field sowing menu
    [Fact]
    public void WindowJobsA09Sowing()
    {
        UISowingInterface.Show(Entity("field"));
        var menu = Window<UISowingInterface>();
        // With nothing ready to harvest, element 0 is inactive.
        Assert.False(Element(menu, 0).activeSelf);
        Assert.Equal("lv2", Label(Element(menu, 2).transform, "needLevelText"));
        Drag(Element(menu, 1), Entity("field").ViewGameObject);
        Assert.Equal((5, 101, false), (Count(101), Jobs("field").GetCurrentJob().ID, menu.IsOpened));
    }

    // Job 10: animal feeding menu
    [Fact]
    public void WindowJobsA10FeedAnimals()
    {
        UIFeedAnimalInterface.Show(Entity("chicken_yard"));
        var menu = Window<UIFeedAnimalInterface>();
        // One frame after the drag is needed before the menu state and the progress window are
        // checked.
        EngineInput.Drag(Element(menu, 1), Entity("chicken").ViewGameObject);
        EngineLoop.Frame(0.1f);
        Assert.Equal((1, 103), (Count(102), Jobs("chicken").GetCurrentJob().ID));
        Assert.True(menu.IsOpened);
        Assert.True(Window<UIProgressInterface>().IsOpened);
    }

    // Job 11: plant (tree) menu, reviving a dead plant
    [Fact]
    public void WindowJobsA11Plant()
    {
        var tree = (EntityPlant)Entity("apple_tree");
        // Three cycles of finishing the job and collecting are expected to leave the tree dead.
        for (int i = 0; i < 3; i++)
        {
            Jobs("apple_tree").DoCurrentJob();
            tree.Collect(false);
        }
        Assert.True(tree.IsDead);
        UIPlantsInterface.Show(tree);
        var menu = Window<UIPlantsInterface>();
        Drag(Element(menu, 1), tree.ViewGameObject);
        // Reviving is expected to clear IsDead, queue a job and leave 7 of item 2.
        Assert.Equal((false, true, 7), (tree.IsDead, Jobs("apple_tree").GotJob(), Count(2)));
        Assert.False(menu.IsOpened);
    }

    // Job 12: showcase stand menu
    [Fact]
    public void WindowJobsA12Showcase()
    {
        var showcase = Entity("showcase").ViewGameObject;
        // Clicking the showcase's view object is expected to open its settings menu with 2 item
        // entries.
        Click(showcase);
        var menu = Window<ShowcaseBuildingSettings>();
        Assert.Equal(2, menu.GetComponentsInChildren<SowItemPrefab>().Length);
        var stands = showcase.GetComponentsInChildren<LocalSell_StandActivateBarnerScript>();
        Drag(Element(menu, 2), stands[1].gameObject);
        // Only the stand that received the drop shows its banner, and its speedMultiplier becomes
        // 110.
        Assert.Equal((false, true, 110, false), (stands[0].Banner.activeSelf, stands[1].Banner.activeSelf, stands[1].speedMultiplier, menu.IsOpened));
    }

    // Job 13: production progress popup
    [Fact]
    public void WindowJobsA13Progress()
    {
        Jobs("field").AddJob(ItemDatabase.instance[101]);
        var progress = Window<UIProgressInterface>();
        progress.Open(Entity("field"));
        Assert.Equal(("Wheat", "1m 00s", "1"), (Label(progress, "titleText"), Label(progress, "timeText"), Label(progress, "priceText")));
        EngineInput.Click(Child(progress, "speedUpButton"));
        // Speeding up from this popup spends item 2, leaves a drop on the field and closes the
        // popup.
        Assert.Equal((9, true, false), (Count(2), Jobs("field").GotDrop(), progress.IsOpened));
    }
}
