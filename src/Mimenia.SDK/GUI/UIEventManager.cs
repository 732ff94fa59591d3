/*
 * Static hub of callbacks for recipe drag events and main-UI visibility. SetMainUIHidden records
 * the hidden state, then passes the inverse "show" flag to listeners.
 */
using System;

public static class UIEventManager
{
    public static Action<int> onReciepeDragStart;

    public static Action onReciepeDragEnd;

    public static Action onReciepeAfterDragEnd;

    public static Action<bool> needShowMainUI;

    public static bool IsUIHidden { get; private set; }

    public static void SetMainUIHidden(bool hidden)
    {
        IsUIHidden = hidden;
        if (needShowMainUI != null)
            needShowMainUI(!hidden);
    }
}
