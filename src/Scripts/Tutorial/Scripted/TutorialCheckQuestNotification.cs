/*
 * Waits for the quest notification to be visible: completes at once if it already is, and
 * otherwise rechecks on each pending-quest event until it shows.
 */
using UnityEngine;

public class TutorialCheckQuestNotification : Mimenia.SDK.Tutorial.TutorialAction {

    public const string Name = "Conditions/CheckQuestNotification";
    public const string Description = "Проверяет активность нотификации у квестов. Если попугай неактивен - подписываемся на события";
    
    protected override void Begin()
    {
        if (UIQuestNotification.IsVisible)
        {
            Complete();
        }
        else
        {
            CBQuestManager.OnQuestPending += CBQuestManager_OnQuestPending;
        }
    }

    private void CBQuestManager_OnQuestPending(QuestData _questData)
    {
        if (UIQuestNotification.IsVisible)
        {
            Complete();
        }
    }

    /// <summary>
    /// Removes the quest hook, which Begin adds only when it does not complete at once.
    /// </summary>
    protected override void End()
    {
        CBQuestManager.OnQuestPending -= CBQuestManager_OnQuestPending;
        base.End();
    }
}
