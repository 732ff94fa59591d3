/*
 * Stops one window type from opening while a tutorial runs by adding a CanOpen veto that always
 * refuses and shows the block message. The window, its owner and its message are static, so only
 * one window is blocked at a time across all instances. A null Type releases the block. The static
 * constructor subscribes to Tutorials.OnEnd once, and the veto is removed when the tutorial that
 * set it ends.
 */
using System;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using Object = System.Object;

public class TutorialActionBlockWindow : TutorialAction {
    public const string Name = "Windows/Block";

    [TypeSerialisedFilter(typeof (WindowBase), false)] public TypeSerialized Type;
    public StringLocale BlockText;

    static TutorialActionBlockWindow() {
        Tutorials.OnEnd += TutorialsOnOnEnd;
    }

    protected override void Begin() {
        if ((System.Type)Type != null) {
            BlockOwner = Root;
            BlockMessage = BlockText;

            // The veto is taken off any earlier window first, so a new block replaces the old one
            // and does not stack.
            if (wnd != null) {
                wnd.CanOpen -= CanOpen;
            }

            wnd = GUIManager.Instanse.GetWindow(Type);
            wnd.CanOpen += CanOpen;
        } else {
            BlockOwner = null;
            BlockMessage = null;

            if (wnd != null) {
                wnd.CanOpen -= CanOpen;
            }

            wnd = null;
        }
        Complete();
    }

    static WindowBase        wnd;
    static ITutorialStageController BlockOwner;
    static StringLocale      BlockMessage;

    static bool CanOpen() {
        if (_StringLocale.IsAssigned(BlockMessage))
            SoaringText.instance.Init(BlockMessage);
        return false;
    }

    static void TutorialsOnOnEnd(Mimenia.SDK.Tutorial.Tutorial _tutorial, int _playCount) {
        // Only the tutorial that set the block, matched by reference, removes the veto.
        if (BlockOwner != null && ReferenceEquals(BlockOwner, _tutorial) && wnd != null) {
            wnd.CanOpen -= CanOpen;
        }
    }
}
