/*
 * Player ties together the per-player components on its GameObject and saves them as one JSON file
 * under the persistent data path. Load runs BeforeDeserialize on every PlayerStored component,
 * then Deserialize with each one's section, then loads each PlayerData section, and then records
 * level and day before raising the load events. Save asks the CanSave handlers, then writes each
 * component, each section and the current day. The static Current and Active point at the player
 * in use, and CheckLevel raises level-up events when the level derived from experience grows.
 */
using System;
using System.IO;
using System.Linq;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using Prime31;
using UnityEngine;

namespace Mimenia.SDK
{
    public class Player : MonoBehaviour
    {
        /// <summary>
        /// Each handler gets the same flag by reference and may clear it to stop the save; the last
        /// handler to write decides.
        /// </summary>
        public delegate void CanSaveHandler(ref bool _canSave);

        public static event Action<Player, bool> OnBeforeLoad;
        public static event Action<Player, bool> OnLoaded;
        public static event Action<Player, bool> OnAfterLoaded;
        public static event Action<Player> OnLevelUp;
        public static event Action<Player> OnLevelUpAnimation;
        public static event CanSaveHandler CanSave;

        public static string SaveFolder
        {
            get { return Application.persistentDataPath; }
        }

        public string SaveName = "player";

        /// <summary>
        /// Awake gives both to the first player created, and Load also makes the loading player
        /// Current, while IsCurrent compares with Active.
        /// </summary>
        public static Player Current { get; private set; }
        public static Player Active { get; private set; }

        bool isLoaded;
        int lastLevel;
        long startDay;
        JsonObject loadedData;

        public string SavePath { get { return Path.Combine(SaveFolder, SaveName + ".json"); } }

        public bool IsLoaded { get { return isLoaded; } }

        public bool IsCurrent() { return this == Active; }

        /// <summary>
        /// The level is recomputed from the experience item count on every read.
        /// </summary>
        public int level { get { return PlayerExperience.GetLevel(Items.ItemCount(ItemDatabase.instance.expId)); } }

        /// <summary>
        /// These lookups call GetComponent each time, so the components must sit on this
        /// GameObject.
        /// </summary>
        public PlayerItems Items { get { return GetComponent<PlayerItems>(); } }
        public QuestManagerBoard BoardQuests { get { return GetComponent<QuestManagerBoard>(); } }
        public QuestManagerBoat BoatQuests { get { return GetComponent<QuestManagerBoat>(); } }
        public CBQuestManager Quests { get { return GetComponent<CBQuestManager>(); } }
        public AchievementManager Achievements { get { return GetComponent<AchievementManager>(); } }
        public PlayerClickers Clickers { get { return GetComponent<PlayerClickers>(); } }
        public EntitiesController Entities { get { return GetComponent<EntitiesController>(); } }

        public bool IsDateChanged { get; private set; }
        /// <summary>
        /// This turns true once the day count moves on from the one seen at load, while the game is
        /// still running.
        /// </summary>
        public bool IsDateChangedNow { get { return isLoaded && Today != startDay; } }

        /// <summary>
        /// The result is an integer division, e.g. 172799 gives day 1 and 172800 gives day 2.
        /// </summary>
        static long Today { get { return Clocks.time / 86400; } }

        void Awake()
        {
            if (Active == null) Active = this;
            if (Current == null) Current = this;
        }

        void OnDestroy()
        {
            // The statics are cleared only if they still point at this player.
            if (Current == this) Current = null;
            if (Active == this) Active = null;
        }

        void OnApplicationQuit()
        {
            // A save on quit still goes through the CanSave handlers, and a player that never
            // loaded writes nothing.
            Save(false, false);
        }

        public void Load()
        {
            string path = SavePath;
            // A missing file, or one that isn't a JSON object, loads with null data, so each
            // component gets a null section.
            Load(File.Exists(path) ? Json.decode(File.ReadAllText(path)) as JsonObject : null);
        }

        void Load(JsonObject _data)
        {
            // This is set before deserializing, so code that reads Player.Current during the load
            // sees this player.
            Current = this;
            bool isFirstLoad = !isLoaded;
            loadedData = _data;
            if (OnBeforeLoad != null) OnBeforeLoad(this, isFirstLoad);

            // Items first: the others read the level.
            PlayerStored[] stored = GetComponents<PlayerStored>().OrderBy(s => s is PlayerItems ? 0 : 1).ToArray();
            // Every component finishes BeforeDeserialize before any of them deserializes; OrderBy
            // is stable, so the components other than PlayerItems keep their GetComponents order.
            foreach (PlayerStored s in stored)
                s.BeforeDeserialize();
            foreach (PlayerStored s in stored)
                s.Deserialize(JSONHelper.Get<JsonObject>(_data, s.GetNameShort(), null));
            // A copy of the section list is walked, and each section gets its saved value by key.
            foreach (PlayerData.Section section in PlayerData.sections.ToArray())
                section.load(this, GetLoadedSection(section.key));

            // The loaded level becomes the baseline, so CheckLevel does not report a level-up just
            // for loading.
            lastLevel = level;
            // A save without "day", such as a first run, falls back to today and reports no date
            // change.
            IsDateChanged = JSONHelper.Get<long>(_data, "day", Today) != Today;
            startDay = Today;
            isLoaded = true;

            if (OnLoaded != null) OnLoaded(this, isFirstLoad);
            if (OnAfterLoaded != null) OnAfterLoaded(this, isFirstLoad);
        }

        internal object GetLoadedSection(string _key)
        {
            return JSONHelper.Get<object>(loadedData, _key, null);
        }

        public void Save(bool _force, bool _async)
        {
            // _force only skips the handlers; a player that isn't loaded never saves.
            bool canSave = isLoaded;
            if (!_force && CanSave != null) CanSave(ref canSave);
            if (!canSave) return;

            JsonObject data = new JsonObject();
            foreach (PlayerStored s in GetComponents<PlayerStored>())
                if (s.CanSave())
                    data[s.GetNameShort()] = s.Serialize();
            foreach (PlayerData.Section section in PlayerData.sections)
            {
                object value = section.save(this);
                // Sections that return null are left out of the file.
                if (value != null) data[section.key] = value;
            }
            data["day"] = Today;

            // The folder is created if needed, and the whole file is rewritten at once.
            Directory.CreateDirectory(SaveFolder);
            File.WriteAllText(SavePath, Json.encode(data));
        }

        internal void CheckLevel()
        {
            int newLevel = level;
            // Only a rise counts: with lastLevel 4 and level 6, the events fire once and lastLevel
            // becomes 6, and a lower level changes nothing.
            if (newLevel <= lastLevel) return;
            lastLevel = newLevel;
            if (OnLevelUp != null) OnLevelUp(this);
            if (OnLevelUpAnimation != null) OnLevelUpAnimation(this);
        }
    }
}
