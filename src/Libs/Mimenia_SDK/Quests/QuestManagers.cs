using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using Prime31;
using UnityEngine;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// Each manager keeps up to questCount active quests, drawn at random from the TaskDatabase
    /// tasks of its quest type that the player's level allows, saves them under "q", and fills the
    /// list on a first load.
    /// </summary>
    public abstract class QuestManagerBasic : PlayerStored
    {
        /// <summary>
        /// This event is static, so one handler hears completions from every manager.
        /// </summary>
        public static event Action<QuestManagerBasic, QuestInfo> OnGlobalQuestComplete;
        public event Action OnReady;

        public int appearLevel = 1;
        public int questCount = 3;

        protected readonly List<QuestInfo> quests = new List<QuestInfo>();
        protected bool loaded;

        public List<QuestInfo> ActiveQuests { get { return quests; } }

        public virtual bool isReady { get { return loaded; } }

        public abstract QuestType GetQuestType();

        public void GenerateQuest(TaskData task)
        {
            // A null task is ignored; the new quest goes to the end of the list, then the subclass
            // hook runs.
            if (task == null) return;
            QuestInfo quest = new QuestInfo(task);
            quests.Add(quest);
            OnQuestCreated(quest);
        }

        protected virtual void OnQuestCreated(QuestInfo quest)
        {
        }

        protected TaskData RandomTask()
        {
            int level = Player.level;
            // Tasks at or below the player's level are candidates, and Random.Range with an int
            // upper bound never returns tasks.Count; no candidate gives null.
            List<DatabaseEntry> tasks = TaskDatabase.instance.GetByCategory(GetQuestType()).FindAll(t => ((TaskData)t).Level <= level);
            return tasks.Count > 0 ? (TaskData)tasks[UnityEngine.Random.Range(0, tasks.Count)] : null;
        }

        protected void FillQuests()
        {
            // Filling stops early when no task fits, and since each pick is independent, the same
            // task can appear more than once.
            while (quests.Count < questCount)
            {
                TaskData task = RandomTask();
                if (task == null) return;
                GenerateQuest(task);
            }
        }

        public virtual void complete(QuestInfo quest)
        {
            // The quest is marked Complete and the static event fires even when a subclass has
            // already taken it out of the list.
            quest.state = QuestState.Complete;
            if (OnGlobalQuestComplete != null) OnGlobalQuestComplete(this, quest);
        }

        public override JsonObject Serialize()
        {
            JsonArray list = new JsonArray(quests.Count);
            foreach (QuestInfo quest in quests)
                list.Add(quest.Serialize());
            return new JsonObject { { "q", list } };
        }

        public override void Deserialize(JsonObject _data)
        {
            quests.Clear();
            JsonArray list = JSONHelper.Get<JsonArray>(_data, "q", null);
            // A saved list is restored as it is, even when empty; only a missing "q" triggers
            // FillQuests, which reads the player's level, already known because Player.Load
            // deserializes items first.
            if (list != null)
                foreach (JsonObject o in list)
                    quests.Add(QuestInfo.Deserialize(o));
            else
                FillQuests();
            loaded = true;
            // loaded is set before OnReady, so handlers see isReady report the loaded state.
            OnReady.Execute();
        }

        protected static JsonArray SerializeItems(List<Item> _items)
        {
            JsonArray list = new JsonArray(_items.Count);
            foreach (Item item in _items)
                list.Add(item.Serialize());
            return list;
        }
    }

    /// <summary>
    /// Board quests gather each completed quest's rewards into a pending list that is paid only
    /// after OnTransportArrive, and the finished slot is refilled with a new task that appears
    /// after regenTime.
    /// </summary>
    public class QuestManagerBoard : QuestManagerBasic
    {
        public const string NameShort = "qb", NameFull = "BoardQuests";

        public event Action<QuestInfo> OnQuestNew;
        public event Action OnGotReward;
        public event Action OnCollect;

        /// <summary>
        /// This value is added to Clocks.time to give the moment a replacement quest appears.
        /// </summary>
        public int regenTime = 600;

        readonly List<Item> pendingReward = new List<Item>();
        bool rewardArrived;

        public override QuestType GetQuestType() { return QuestType.Highlighted; }

        public float GetTastRegenTime { get { return regenTime; } }

        /// <summary>
        /// The board counts as not ready while rewards are still waiting to be collected.
        /// </summary>
        public override bool isReady { get { return loaded && pendingReward.Count == 0; } }

        public bool IsRewardReady { get { return rewardArrived && pendingReward.Count > 0; } }

        void Update()
        {
            if (!loaded) return;
            // A copy is walked, so OnQuestNew handlers may replace or remove quests without
            // breaking the loop.
            foreach (QuestInfo quest in quests.ToArray())
                if (quest.time > 0 && quest.time <= Clocks.time)
                {
                    quest.time = 0;
                    OnQuestNew.Execute(quest);
                }
        }

        protected override void OnQuestCreated(QuestInfo quest)
        {
            OnQuestNew.Execute(quest);
        }

        public override void complete(QuestInfo quest)
        {
            // Rewards are cloned, so later changes to the quest's items don't touch what is
            // pending.
            pendingReward.AddRange(quest.rewards.ConvertAll(r => r.Clone()));
            // The slot is refilled with a delay, e.g. regenTime 600 at Clocks.time 1000 gives a
            // new quest timed for 1600, announced when Update reaches that time.
            Replace(quest, regenTime);
            base.complete(quest);
        }

        void Replace(QuestInfo quest, long _delay)
        {
            int index = quests.IndexOf(quest);
            // A quest no longer in the list is ignored; when no task fits the player's level, the
            // slot is removed and the board shrinks.
            if (index < 0) return;
            TaskData task = RandomTask();
            if (task == null)
            {
                quests.RemoveAt(index);
                return;
            }
            QuestInfo newQuest = new QuestInfo(task);
            newQuest.time = _delay > 0 ? Clocks.time + _delay : 0;
            quests[index] = newQuest;
            // A replacement without delay is announced at once, because Update only announces
            // positive times.
            if (newQuest.time <= 0) OnQuestNew.Execute(newQuest);
        }

        public void OnTransportArrive()
        {
            rewardArrived = true;
            OnGotReward.Execute();
        }

        public bool DropPendingReward()
        {
            // Payment needs both the arrival and at least one pending item; the items go in
            // without capacity checks.
            if (!IsRewardReady) return false;
            Player.Items.AddItems(pendingReward.ToArray(), gameObject, StatisticTag.Boat, ProcessMethod.NoCheck);
            pendingReward.Clear();
            rewardArrived = false;
            OnCollect.Execute();
            return true;
        }

        public string GetQuestName(QuestInfo quest)
        {
            return quest.name;
        }

        public void tryReject(QuestInfo quest)
        {
            // tryReject swaps the quest for a new one at once, while forceReject below makes the
            // new one wait regenTime.
            Replace(quest, 0);
        }

        public void forceReject(QuestInfo quest)
        {
            Replace(quest, regenTime);
        }

        public void SpeedUpQuest(QuestInfo quest, int index)
        {
            // Clearing the time also stops Update from announcing the quest a second time.
            quest.time = 0;
            OnQuestNew.Execute(quest);
        }

        public override JsonObject Serialize()
        {
            JsonObject data = base.Serialize();
            data["p"] = SerializeItems(pendingReward);
            return data;
        }

        public override void Deserialize(JsonObject _data)
        {
            pendingReward.Clear();
            pendingReward.AddRange(ItemDatabase.ReadItems(JSONHelper.Get<JsonArray>(_data, "p", null)));
            // A plane that was on its way when the game closed has arrived.
            rewardArrived = pendingReward.Count > 0;
            // The base runs last, so OnReady handlers already see the restored pending rewards.
            base.Deserialize(_data);
        }
    }

    /// <summary>
    /// Boat quests hand over their rewards together: once every quest is complete, the rewards go
    /// to a bonus list and the boat leaves for voyageTime; when it returns, Update draws a fresh
    /// set of quests, and the bonus can only be given while the boat is home.
    /// </summary>
    public class QuestManagerBoat : QuestManagerBasic
    {
        public const string NameShort = "qs", NameFull = "BoatQuests";

        public event Action OnGotReward;
        public event Action onFullLoad;

        public int voyageTime = 3600;

        /// <summary>
        /// -1 means the boat is home; any other value is the Clocks.time at which it returns.
        /// </summary>
        long returnTime = -1;
        readonly List<Item> bonusList = new List<Item>();

        public override QuestType GetQuestType() { return QuestType.Boat; }

        public long ReturnTime { get { return returnTime; } }

        public List<Item> BonusList { get { return bonusList; } }

        public long GetReturnTime()
        {
            // This is the configured voyage length, not the time remaining.
            return voyageTime;
        }

        void Update()
        {
            // On return the quest list is cleared and refilled, e.g. sent at 5000 with voyageTime
            // 3600, the boat comes back at 8600.
            if (loaded && returnTime >= 0 && returnTime <= Clocks.time)
            {
                returnTime = -1;
                quests.Clear();
                FillQuests();
            }
        }

        public override void complete(QuestInfo quest)
        {
            base.complete(quest);
            // When every active quest is Complete, their rewards are collected and the boat
            // leaves.
            if (quests.TrueForAll(q => q.state == QuestState.Complete))
            {
                SendCurrent();
                onFullLoad.Execute();
            }
        }

        public void SendCurrent()
        {
            foreach (QuestInfo quest in quests)
                if (quest.state == QuestState.Complete)
                    PlayerItems.AddItemsToListWithoutDuplicates(quest.rewards, bonusList);
            quests.Clear();
            returnTime = Clocks.time + voyageTime;
        }

        public void Sail(long seconds)
        {
            // Sail only sets the return time; it neither clears quests nor collects rewards.
            returnTime = Clocks.time + seconds;
        }

        public void SummonBoat(bool _paid)
        {
            // This only acts while the boat is away: the return moves to now, so the next Update
            // ends the voyage.
            if (returnTime >= 0) returnTime = Clocks.time;
        }

        public bool HaveAvaliableBonus()
        {
            // A bonus is available only with the boat home and at least one item collected.
            return returnTime < 0 && bonusList.Count > 0;
        }

        public bool GiveBonus()
        {
            if (!HaveAvaliableBonus()) return false;
            Player.Items.AddItems(bonusList.ToArray(), gameObject, StatisticTag.Boat, ProcessMethod.NoCheck);
            bonusList.Clear();
            OnGotReward.Execute();
            return true;
        }

        public override JsonObject Serialize()
        {
            JsonObject data = base.Serialize();
            data["rt"] = returnTime;
            data["b"] = SerializeItems(bonusList);
            return data;
        }

        public override void Deserialize(JsonObject _data)
        {
            // A missing "rt" means the boat is home.
            returnTime = JSONHelper.Get<long>(_data, "rt", -1);
            bonusList.Clear();
            bonusList.AddRange(ItemDatabase.ReadItems(JSONHelper.Get<JsonArray>(_data, "b", null)));
            base.Deserialize(_data);
        }
    }
}
