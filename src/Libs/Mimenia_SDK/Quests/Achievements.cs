/*
 * Achievements count how many of one item the player gains and pay a reward item at each threshold
 * in turn. AchievementManager listens to the global item-update event, adds positive counts to
 * every achievement for that item, and saves each achievement's level and progress under its name.
 * GetReward claims one level at a time when progress has reached the current threshold.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Prime31;
using UnityEngine;

namespace Mimenia.SDK.Quests
{
    [Serializable]
    public class AchievementLevel
    {
        public int count;
        public Item reward;
    }

    [Serializable]
    public class Achievement
    {
        public string name;
        public Sprite icon;
        public int itemId;
        public List<AchievementLevel> levels = new List<AchievementLevel>();
        public int level;
        public int progress;

        /// <summary>
        /// An achievement with no levels counts as done from the start.
        /// </summary>
        public bool rewardDone { get { return level >= levels.Count; } }

        /// <summary>
        /// The threshold is that of the current level, clamped to the last one once all are
        /// claimed, and 0 when there are none.
        /// </summary>
        public int maxProgress { get { return levels.Count == 0 ? 0 : levels[Mathf.Min(level, levels.Count - 1)].count; } }

        public void GetReward()
        {
            // Progress is not reset on claiming, so thresholds are cumulative: with counts 10 and
            // 50, progress 12 claims level 0, and the next reward needs 50 in total.
            if (rewardDone || progress < maxProgress) return;
            Player.Current.Items.AddItem(levels[level].reward, null, StatisticTag.NONE, ProcessMethod.NoCheck);
            level++;
        }

        public static int compare(Achievement a, Achievement b)
        {
            // false sorts before true, so unfinished achievements come first, then by name in
            // ordinal order.
            int result = a.rewardDone.CompareTo(b.rewardDone);
            return result != 0 ? result : string.CompareOrdinal(a.name, b.name);
        }
    }

    public class AchievementManager : PlayerStored
    {
        public const string NameShort = "ach", NameFull = "Achievements";

        public static AchievementManager Instance;

        public int appearLevel = 1;
        public List<Achievement> achivements = new List<Achievement>();

        void Awake()
        {
            Instance = this;
            PlayerItems.ItemsUpdatedEventGlobal += OnItemsUpdated;
        }

        void OnDestroy()
        {
            if (Instance == this) Instance = null;
            PlayerItems.ItemsUpdatedEventGlobal -= OnItemsUpdated;
        }

        void OnItemsUpdated(Player _player, int _id, int _count, StatisticTag _tag)
        {
            // Updates for another player, and counts of zero or less, are ignored.
            if (_player != Player || _count <= 0) return;
            foreach (Achievement achievement in achivements)
                if (achievement.itemId == _id)
                    achievement.progress += _count;
        }

        public override JsonObject Serialize()
        {
            JsonObject data = new JsonObject();
            foreach (Achievement achievement in achivements)
                data[achievement.name] = new JsonArray { achievement.level, achievement.progress };
            return data;
        }

        public override void Deserialize(JsonObject _data)
        {
            foreach (Achievement achievement in achivements)
            {
                JsonArray values = JSONHelper.Get<JsonArray>(_data, achievement.name, null);
                // An achievement without a saved entry is reset to level 0 and progress 0; saved
                // names that match no achievement are ignored.
                achievement.level = values != null ? values[0].Cast(0) : 0;
                achievement.progress = values != null ? values[1].Cast(0) : 0;
            }
        }
    }
}
