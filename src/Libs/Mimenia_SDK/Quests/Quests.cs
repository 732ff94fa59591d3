/*
 * Turns task templates from a JSON text resource into quests and saves them. TaskDatabase reads
 * the resource once, on first access to `instance`, into TaskData entries. A QuestInfo built from
 * a TaskData rebuilds each required item as a QuestTask and clones each reward. `ready` checks the
 * current player's inventory against every task. Serialize and Deserialize use the same short
 * keys, so changing a key on one side breaks loading of existing saves.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Prime31;
using UnityEngine;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// Saved as its integer value under key "s", so reordering these members changes the meaning of
    /// stored quests.
    /// </summary>
    public enum QuestState
    {
        Active,
        Complete,
    }

    /// <summary>
    /// Parsed by member name from the "category" string in the tasks JSON, so names here must match
    /// that text exactly.
    /// </summary>
    public enum QuestType
    {
        Highlighted,
        Boat,
    }

    /// <summary>
    /// Pairs an item id with the count the player must hold; itemID and itemCount read those two
    /// base values, and `Item` returns this same object.
    /// </summary>
    public class QuestTask : Item
    {
        public QuestTask(int _id, int _count) : base(_id, _count)
        {
        }

        public int itemID { get { return id; } }
        public int itemCount { get { return Count; } }
        public Item Item { get { return this; } }
    }

    public class QuestReward : Item
    {
    }

    public class QuestInfo
    {
        public string name;
        public List<QuestTask> tasks = new List<QuestTask>();
        public List<Item> rewards = new List<Item>();
        public QuestState state = QuestState.Active;
        public long time;
        public bool IsSkipable;

        public bool ready
        {
            // TrueForAll is true for an empty list, so a quest with no tasks is always ready.
            // Example: a task needing 5 of item 3 while the player holds 4 makes it false.
            get { return tasks.TrueForAll(t => Player.Current.Items.ItemCount(t.itemID) >= t.itemCount); }
        }

        /// <summary>
        /// Template items are rebuilt as new QuestTask objects from their id and Count, not added
        /// directly.
        /// </summary>
        public QuestInfo(TaskData _task)
        {
            name = _task.name;
            IsSkipable = _task.IsSkipable;
            foreach (Item item in _task.tasks)
                tasks.Add(new QuestTask(item.id, item.Count));
            foreach (Item item in _task.rewards)
                rewards.Add(item.Clone());
        }

        /// <summary>
        /// Used by Deserialize; lists start empty and state starts as Active.
        /// </summary>
        public QuestInfo()
        {
        }

        internal JsonObject Serialize()
        {
            JsonArray taskList = new JsonArray(), rewardList = new JsonArray();
            foreach (QuestTask task in tasks)
                taskList.Add(task.Serialize());
            foreach (Item reward in rewards)
                rewardList.Add(reward.Serialize());
            // Keys "n", "s", "t" and "k" must match the ones read in Deserialize.
            return new JsonObject { { "n", name }, { "s", (int)state }, { "t", time }, { "k", IsSkipable }, { "tasks", taskList }, { "rewards", rewardList } };
        }

        internal static QuestInfo Deserialize(JsonObject _data)
        {
            // Absent keys fall back to an empty name, state 0 (Active), time 0 and not skipable.
            QuestInfo quest = new QuestInfo
            {
                name = _data.Get("n", ""),
                state = (QuestState)_data.Get("s", 0),
                time = _data.Get<long>("t", 0),
                IsSkipable = _data.Get("k", false),
                rewards = ItemDatabase.ReadItems(_data.Get<JsonArray>("rewards", null)),
            };
            // Tasks are read back as plain Items and then rewrapped as QuestTask, the same way the
            // TaskData constructor builds them.
            foreach (Item item in ItemDatabase.ReadItems(_data.Get<JsonArray>("tasks", null)))
                quest.tasks.Add(new QuestTask(item.id, item.Count));
            return quest;
        }
    }

    public class TaskData : DatabaseEntry
    {
        public QuestType category;
        public int Level;
        public bool IsSkipable;
        public List<Item> tasks = new List<Item>();
        public List<Item> rewards = new List<Item>();
    }

    public class TaskDatabase
    {
        public const string ResourcePath = "Databases/Tasks";

        static TaskDatabase _instance;

        public static TaskDatabase instance
        {
            // Loads and parses the "Databases/Tasks" text asset on the first access only, then
            // returns the cached instance.
            get { return _instance ?? (_instance = new TaskDatabase(Resources.Load<TextAsset>(ResourcePath).text)); }
        }

        readonly List<TaskData> entries = new List<TaskData>();

        TaskDatabase(string _json)
        {
            JsonObject data = (JsonObject)Json.decode(_json);
            // Expects a top-level "tasks" array; each element becomes one TaskData.
            foreach (JsonObject o in data.Get<JsonArray>("tasks", null))
            {
                // CreateInstance requires a ScriptableObject type, so entries are made this way
                // rather than with `new`.
                TaskData task = ScriptableObject.CreateInstance<TaskData>();
                task.id = o.Get("id", 0);
                task.name = o.Get("name", "");
                // Enum.Parse throws ArgumentException when the category text names no QuestType
                // member; if the key is absent, "Highlighted" is used.
                task.category = (QuestType)Enum.Parse(typeof(QuestType), o.Get("category", "Highlighted"));
                // The level defaults to 1 when the entry has none.
                task.Level = o.Get("level", 1);
                task.IsSkipable = o.Get("skipable", false);
                task.tasks = ItemDatabase.ReadItems(o.Get<JsonArray>("tasks", null));
                task.rewards = ItemDatabase.ReadItems(o.Get<JsonArray>("rewards", null));
                entries.Add(task);
            }
        }

        public List<DatabaseEntry> GetByCategory(QuestType type)
        {
            // Returns a new list in file order, with each entry typed as its DatabaseEntry base.
            return entries.FindAll(t => t.category == type).ConvertAll(t => (DatabaseEntry)t);
        }
    }
}
