/*
 * Completes once any active quest of the player's quest manager of the configured type is ready.
 * Begin resolves that manager on the current player and routes item updates, new board quests and
 * the manager's ready event into the three-argument Check. When AddLackingItems is set, a failing
 * check grants the items still missing for the first active quest and then checks again. If no
 * quest is active, it first generates one from the first database entry of the manager's quest
 * category.
 */
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tutorial;
using System.Collections.Generic;
using UnityEngine;

public class TutorialConditionPortQuestDone : TutorialCondition
{
    public const string Name = "Conditions/QuestDonePort";

    [TypeSerialisedFilter(typeof(QuestManagerBasic))]
    public TypeSerialized ManagerType;

    [Tooltip("Добавляет игроку предметы для выполнения квеста если нету ни одного квеста, который он бы мог выполнить")]
    public bool AddLackingItems;

    public bool ContinueIfAlreadyDone = true;

    QuestManagerBasic mng;

    bool addLacking;

    protected override void Begin()
    {
        mng = Player.Current.GetComponent(ManagerType) as QuestManagerBasic;

        Player.Current.Items.ItemsUpdatedEvent += Check;
        Player.Current.BoardQuests.OnQuestNew += Check;

        // A per-run copy of the flag. Check clears it after granting, so the recursive re-check
        // cannot grant a second time.
        addLacking = AddLackingItems;

        if(!mng.isReady)
        {
            mng.OnReady += Check;
            return;
        }

        // When the manager is not ready, Begin returns before this point and OnReady performs the
        // first check. With ContinueIfAlreadyDone false, a quest that is already ready is noticed
        // only when an item or quest event fires.
        if(ContinueIfAlreadyDone)
        {
            Check(0, 0, StatisticTag.NONE);
        }
    }

    void Check(QuestInfo q)
    {
        Check(0, 0, StatisticTag.NONE);
    }
    void Check()
    {
        Check(0, 0, StatisticTag.NONE);
    }
    void Check(int _pId, int _pCount, StatisticTag pStatisticTag)
    {
        if(!mng.isReady)
        {
            return;
        }

        foreach(QuestInfo q in mng.ActiveQuests)
        {
            if(q.ready)
            {
                Complete();
                return;
            }
        }

        if(addLacking)
        {
            // всё выполнено, добавляем предметы в первый попавшийся квест.
            if(mng.ActiveQuests.Count == 0)
            {
                List<DatabaseEntry> qs = TaskDatabase.instance.GetByCategory(mng.GetQuestType());
                if(qs.Count == 0)
                {
                    Debug.LogError("No quests found! Aborting!");
                    Complete();
                    return;
                }

                mng.GenerateQuest(qs[0] as TaskData);

                // If generation still leaves no active quest, the method returns with addLacking
                // still set, so a later event tries again.
                if(mng.ActiveQuests.Count == 0)
                    return;
            }

            QuestInfo quest = mng.ActiveQuests[0];

            Item[] items = new Item[quest.tasks.Count];
            for(int i = items.Length - 1; i >= 0; i--)
            {
                items[i] = quest.tasks[i];
            }

            items = Player.Current.Items.NotEnought(items);

            Player.Current.Items.AddItems(items, null, StatisticTag.TUTORIAL, ProcessMethod.NoCheck, DisplayType.Normal);

            addLacking = false;
            // повторяем проверку.
            Check(0, 0, StatisticTag.NONE);
        }
    }

    protected override void End()
    {
        Player.Current.Items.ItemsUpdatedEvent -= Check;
        Player.Current.BoardQuests.OnQuestNew -= Check;

        mng.OnReady -= Check;
    }
}
