/*
 * Runs a per-entity production queue with timed jobs. Finished jobs wait in a drop list until the
 * player claims them. The head of the queue is the only job running; Begin stamps its End time.
 * Update, called each frame by the entities controller, moves expired jobs to drops and starts the
 * next job at the previous job's End. ClaimDropAll turns drops into player items. Slots can be
 * bought with bank currency. Events report each stage, and Serialize and Deserialize save jobs,
 * drops and slots.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using Prime31;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    public class ComponentJobQueue : ComponentBase
    {
        public ComponentJobQueueSettings Settings = new ComponentJobQueueSettings();

        public override iComponentData MakeData(EntityBase _entity) { return new ComponentJobQueueData(_entity, Settings); }
        public override iComponentSettings GetSettings { get { return Settings; } }
    }

    [Serializable]
    public class ComponentJobQueueSettings : iComponentSettings
    {
        public List<int> Products = new List<int>();
        public Sprite CollectorImage;
        public int Slots;
        public int MaxSlots;
        public int SlotPrice;

        /// <summary>
        /// Built once, on first read of RecipeList, from Products in order. Changes to Products
        /// made after that read do not appear in the list.
        /// </summary>
        List<ItemCraftData> recipes;

        public List<ItemCraftData> RecipeList
        {
            get
            {
                if (recipes == null)
                {
                    recipes = new List<ItemCraftData>();
                    foreach (var id in Products)
                    {
                        recipes.Add(ItemDatabase.instance[id].GetRecipe());
                    }
                }
                return recipes;
            }
        }

        public List<ItemCraftData> GetAllOrders { get { return RecipeList; } }
    }

    public class EntityJob
    {
        public int ID;
        public int Count;
        public int Length;
        public long End;

        /// <summary>
        /// End 0 means the job has not begun, so the full Length is reported. Otherwise this is the
        /// time left, clamped at 0: with End 1000 and Clocks.time 970 it gives 30.
        /// </summary>
        public int Timer { get { return End == 0 ? Length : (int)Math.Max(0, End - Clocks.time); } }
        /// <summary>
        /// A negative ID marks a job that makes no item, such as a builder's construction timer.
        /// </summary>
        public ItemData AsItem { get { return ID >= 0 ? ItemDatabase.instance[ID] : null; } }
    }

    public class ComponentJobQueueData : ComponentData
    {
        public static event Action<ComponentJobQueueData, EntityJob> OnGlobalProduceBegin;
        public static event Action<ComponentJobQueueData> OnGlobalDropsClaimed;

        public event Action<ComponentJobQueueData, EntityJob> OnProduceBegin;
        public event Action<ComponentJobQueueData, EntityJob> OnProduceFinish;
        public event Action<ComponentJobQueueData, EntityJob> OnProduceUpdate;
        public event Action<ComponentJobQueueData, EntityJob> OnDropClaimed;
        public event Action OnQueueUpdate;

        public ComponentJobQueueSettings Settings { get; private set; }

        /// <summary>
        /// The head is the running job. Jobs behind it keep End 0 until Begin runs for them.
        /// </summary>
        readonly Queue<EntityJob> jobs = new Queue<EntityJob>();
        readonly List<EntityJob> drops = new List<EntityJob>();
        int slots;
        int lastTimer;

        public ComponentJobQueueData(EntityBase _entity, ComponentJobQueueSettings _settings) : base(_entity, _settings)
        {
            Settings = _settings;
            slots = _settings.Slots;
        }

        public EntityJob GetCurrentJob() { return jobs.Count > 0 ? jobs.Peek() : null; }
        public Queue<EntityJob> GetJobs() { return jobs; }
        public List<EntityJob> GetDrops() { return drops; }
        public int GetQueueSlots() { return slots; }
        /// <summary>
        /// The price grows linearly with the slot index: with SlotPrice 10, slot 3 costs 30.
        /// </summary>
        public int SlotPrice(int _slot) { return Settings.SlotPrice * _slot; }
        public bool GotJob() { return jobs.Count > 0; }
        public bool GotDrop() { return drops.Count > 0; }

        public bool SlotPurchase()
        {
            // Fails when MaxSlots is reached or payment fails. Otherwise it charges for slot index
            // slots+1; with 2 slots and SlotPrice 10 that is 30.
            if (slots >= Settings.MaxSlots || !PayGems(SlotPrice(slots + 1), StatisticTag.SLOTBUY))
            {
                return false;
            }
            slots++;
            OnQueueUpdate.Execute();
            return true;
        }

        public bool SpeedUp()
        {
            var job = GetCurrentJob();
            // The price comes from the current job, and payment happens before the job completes.
            if (job == null || !PayGems(GamePricing.SpeedUpPrice(job), StatisticTag.SpeedUp))
            {
                return false;
            }
            DoCurrentJob();
            return true;
        }

        bool PayGems(int _price, StatisticTag _tag)
        {
            // The result is whatever RemoveItem reports for taking bank currency from the player;
            // false means nothing was charged.
            return Entity.Player.Items.RemoveItem(ItemDatabase.instance.bankCurrencyId, _price, Entity.ViewGameObject, _tag);
        }

        public EntityJob AddJob(ItemData _item)
        {
            var recipe = _item.GetRecipe(this);
            // Count and duration come from the item's recipe as this queue resolves it.
            return AddJob(_item.id, recipe.Item.Count, recipe.Time);
        }

        public EntityJob AddJob(int _id, int _count, int _length)
        {
            var job = new EntityJob { ID = _id, Count = _count, Length = _length };
            jobs.Enqueue(job);
            // Only a job placed into an empty queue starts at once. Any other job waits until
            // Finish reaches it.
            if (jobs.Count == 1)
            {
                Begin(job, Clocks.time);
            }
            OnQueueUpdate.Execute();
            return job;
        }

        /// <summary>
        /// The start time is passed in so chained jobs run back to back. If the previous job ended
        /// at 100 and the next has Length 30, it ends at 130 even when Update first sees it at 125.
        /// </summary>
        void Begin(EntityJob _job, long _start)
        {
            _job.End = _start + _job.Length;
            // Sets the baseline so OnProduceUpdate does not fire straight away for the new job.
            lastTimer = _job.Timer;
            Entity.StateChange(this, EntityState.PRODUCE);
            OnProduceBegin.Execute(this, _job);
            OnGlobalProduceBegin.Execute(this, _job);
        }

        public void DoCurrentJob()
        {
            var job = GetCurrentJob();
            if (job == null) return;
            // Setting End to now makes the next job start from now rather than from the old
            // planned end.
            job.End = Clocks.time;
            Finish();
        }

        /// <summary>
        /// Requires a non-empty queue, because Dequeue throws on an empty one; every caller checks
        /// for a current job first.
        /// </summary>
        void Finish()
        {
            var job = jobs.Dequeue();
            drops.Add(job);
            OnProduceFinish.Execute(this, job);
            if (jobs.Count > 0)
            {
                Begin(jobs.Peek(), job.End);
            }
            else
            {
                Entity.StateChange(this, EntityState.IDLE);
            }
            OnQueueUpdate.Execute();
        }

        public void Update()
        {
            var job = GetCurrentJob();
            // The loop catches up on several jobs that expired during a long gap, because each
            // next job is timed from the previous End.
            while (job != null && job.End <= Clocks.time)
            {
                Finish();
                job = GetCurrentJob();
            }
            // Fires only when the integer Timer value changes, not on every frame.
            if (job != null && job.Timer != lastTimer)
            {
                lastTimer = job.Timer;
                OnProduceUpdate.Execute(this, job);
            }
        }

        public bool ClaimDropAll(bool _checkCapacity, GameObject _source = null, DisplayType _display = DisplayType.Normal)
        {
            // Works on a snapshot, so drops can be restored exactly if the items are refused.
            var claimed = new List<EntityJob>(drops);
            var items = new List<Item>();
            foreach (var drop in claimed)
            {
                // Drops with a negative ID give no item but are still cleared and reported as
                // claimed.
                if (drop.ID >= 0) items.Add(new Item(drop.ID, drop.Count));
            }
            drops.Clear();
            // With _checkCapacity true, AddItems rejects items that do not fit; with false it adds
            // them without checking.
            if (!Entity.Player.Items.AddItems(items, _source ?? Entity.ViewGameObject, StatisticTag.UseOnTap, _checkCapacity ? ProcessMethod.Reject : ProcessMethod.NoCheck, _display))
            {
                // On refusal the drops come back and no claim events fire.
                drops.AddRange(claimed);
                return false;
            }
            foreach (var drop in claimed)
            {
                OnDropClaimed.Execute(this, drop);
            }
            OnGlobalDropsClaimed.Execute(this);
            return true;
        }

        public int StoredCount()
        {
            int count = 0;
            foreach (var drop in drops)
            {
                // Counts item units, not drops, and skips weightless items: drops of 5 wheat and 2
                // weightless items give 5.
                if (drop.ID >= 0 && !new Item(drop.ID, drop.Count).IsWeightless) count += drop.Count;
            }
            return count;
        }

        public override string NameShort() { return "jq"; }

        public override JsonObject Serialize()
        {
            // Returns null when nothing differs from a fresh queue, so no data is written.
            if (jobs.Count == 0 && drops.Count == 0 && slots == Settings.Slots) return null;
            // Each job is stored as [ID, Count, Length, End]; "s" holds the slot count.
            return new JsonObject { { "j", Write(jobs) }, { "d", Write(drops) }, { "s", slots } };
        }

        static JsonArray Write(IEnumerable<EntityJob> _jobs)
        {
            var result = new JsonArray();
            foreach (var job in _jobs)
            {
                result.Add(new JsonArray { job.ID, job.Count, job.Length, job.End });
            }
            return result;
        }

        /// <summary>
        /// Restores the saved End times, so timers keep counting against Clocks.time, and the next
        /// Update finishes any jobs that expired meanwhile. Begin events are not raised again.
        /// </summary>
        public override void Deserialize(JsonObject _data)
        {
            jobs.Clear();
            drops.Clear();
            slots = JSONHelper.Get(_data, "s", Settings.Slots);
            foreach (JsonArray a in JSONHelper.Get(_data, "j", new JsonArray())) jobs.Enqueue(Read(a));
            foreach (JsonArray a in JSONHelper.Get(_data, "d", new JsonArray())) drops.Add(Read(a));
            if (jobs.Count > 0)
            {
                lastTimer = jobs.Peek().Timer;
                Entity.StateChange(this, EntityState.PRODUCE);
            }
        }

        static EntityJob Read(JsonArray _a)
        {
            // Reads the fields in the same order that Write stores them.
            return new EntityJob { ID = _a[0].Cast(0), Count = _a[1].Cast(0), Length = _a[2].Cast(0), End = _a[3].Cast(0L) };
        }
    }
}
