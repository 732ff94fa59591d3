/*
 * Helpers for saving player data and for player progress. PlayerStored components turn player
 * state into a JsonObject and back; their short and full names come from the NameShort and
 * NameFull static fields of the concrete type. PlayerData keeps save and load callbacks by key,
 * and a callback registered after the current player has loaded gets its section straight away.
 * PlayerExperience maps experience to levels through the threshold table in ItemDatabase.levels,
 * and GamePricing prices the skipping of remaining time. WeakReference wraps a target so that a
 * destroyed Unity object reads back as null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Mimenia.SDK.Entities;
using Prime31;
using UnityEngine;

namespace Mimenia.SDK
{
    public interface ISerializable<T>
    {
        T Serialize();
        void Deserialize(T data);
    }

    public abstract class PlayerStored : MonoBehaviour, ISerializable<JsonObject>
    {
        const BindingFlags ConstFlags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        public Player Player { get { return GetComponent<Player>(); } }

        public virtual bool CanSave() { return true; }

        /// <summary>
        /// FlattenHierarchy lets a static field declared on a base class count as well; when the
        /// lookup gives null, the class name is used.
        /// </summary>
        public virtual string GetNameShort() { return GetType().GetStaticFieldValue<string>("NameShort", ConstFlags) ?? GetType().Name; }

        public virtual string GetNameFull() { return GetType().GetStaticFieldValue<string>("NameFull", ConstFlags) ?? GetType().Name; }

        public abstract JsonObject Serialize();

        public abstract void Deserialize(JsonObject _data);

        public virtual void BeforeDeserialize() { }
    }

    public static class PlayerData
    {
        internal class Section
        {
            public string key;
            public Func<Player, object> save;
            public Action<Player, object> load;
        }

        internal static readonly List<Section> sections = new List<Section>();

        public static void SerializationSubscribe<T>(string key, Func<Player, T> save, Action<Player, T> load)
        {
            // Registering a key again replaces its earlier section instead of adding a second one.
            sections.RemoveAll(s => s.key == key);
            Section section = new Section
            {
                key = key,
                save = p => save(p),
                load = (p, o) => load(p, o is T ? (T)o : default(T)),
            };
            sections.Add(section);
            // A section registered after loading gets the stored data at once, so it does not
            // matter whether registration comes before or after loading.
            if (Player.Current != null && Player.Current.IsLoaded)
                section.load(Player.Current, Player.Current.GetLoadedSection(key));
        }
    }

    public static class PlayerExperience
    {
        public static int GetLevel(int _exp)
        {
            int[] levels = ItemDatabase.instance.levels;
            int level = 0;
            // Counts the thresholds at or below the experience. With levels {0, 100, 250} and 120
            // experience, the loop stops at index 2, which gives level 2. The result is at least
            // 1, even when the table is empty or the experience is below the first threshold.
            while (level < levels.Length && levels[level] <= _exp)
                level++;
            return Math.Max(1, level);
        }

        public static int ExpForLevel(int _level)
        {
            int[] levels = ItemDatabase.instance.levels;
            // Level L needs levels[L-1]. Levels past the end of the table read its last entry and
            // levels below 1 read its first, so with three entries level 5 reads levels[2].
            return levels[Mathf.Clamp(_level - 1, 0, levels.Length - 1)];
        }

        public static void check()
        {
            if (Player.Current != null) Player.Current.CheckLevel();
        }
    }

    public static class _PlayerExperience
    {
        public static int ExpNeedToLevel(this Player _player, int _level = -1)
        {
            // A level of 0 or less stands for the next level.
            if (_level <= 0) _level = _player.level + 1;
            // The experience still needed is the threshold minus the count of the experience item
            // held, and it is 0 once the threshold is reached.
            return Math.Max(0, PlayerExperience.ExpForLevel(_level) - _player.Items.ItemCount(ItemDatabase.instance.expId));
        }
    }

    public class PlayerClickers : PlayerStored
    {
        public const string NameShort = "clk", NameFull = "Clickers";

        readonly Dictionary<int, int> clicks = new Dictionary<int, int>();

        public void SetClicks(ClickerManager.ClickerGroup _group)
        {
            // Only the latest click count for each group ID is kept.
            clicks[_group.ID] = _group.Clicks;
        }

        public override JsonObject Serialize()
        {
            JsonObject data = new JsonObject();
            foreach (var p in clicks)
                data.Add(p.Key.ToString(), p.Value);
            return data;
        }

        public override void Deserialize(JsonObject _data)
        {
            // Clearing first means a null payload leaves no clicks at all rather than stale ones.
            clicks.Clear();
            if (_data != null)
                foreach (var p in _data)
                    clicks[int.Parse(p.Key)] = p.Value.Cast(0);
        }
    }

    public static class GamePricing
    {
        const int SecondsPerGem = 600;

        public static int SpeedUpPrice(long _secondsLeft)
        {
            // Rounds up to whole units of 600 seconds: 1 to 600 seconds cost 1, 601 seconds cost
            // 2, and no time left costs 0.
            return _secondsLeft <= 0 ? 0 : (int)((_secondsLeft + SecondsPerGem - 1) / SecondsPerGem);
        }

        public static int SpeedUpPrice(Quests.QuestType _type, long _endTime)
        {
            // The quest type does not change the price; only the seconds from Tools.Clocks.time to
            // the end time count.
            return SpeedUpPrice(_endTime - Tools.Clocks.time);
        }

        public static int SpeedUpPrice(EntityJob _job)
        {
            return _job == null ? 0 : SpeedUpPrice(_job.Timer);
        }
    }

    public static class DataManager
    {
        public static ItemDatabase items { get { return ItemDatabase.instance; } }
    }

    public enum MoneyTreeState
    {
        Empty,
        Growing,
        Ripe,
    }

    public class WeakReference<T> where T : class
    {
        readonly System.WeakReference<T> target;

        public WeakReference(T _target)
        {
            target = new System.WeakReference<T>(_target);
        }

        public static implicit operator WeakReference<T>(T _target)
        {
            return _target == null ? null : new WeakReference<T>(_target);
        }

        public static implicit operator T(WeakReference<T> _reference)
        {
            T result;
            // Gives null when the wrapper itself is null or its target has been collected.
            if (_reference == null || !_reference.target.TryGetTarget(out result))
                return null;
            UnityEngine.Object unityObject = result as UnityEngine.Object;
            // A destroyed Unity object is still a live C# reference, yet Unity's == operator
            // reports it as null; ReferenceEquals tells that case apart from a real null.
            if (!ReferenceEquals(unityObject, null) && unityObject == null)
                return null;
            return result;
        }
    }
}
