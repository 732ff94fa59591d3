/*
 * A crop entity that produces its first recipe item repeatedly and dies after a set number of
 * harvests. When a job finishes, a TableItem child is shown on the view; claiming the drop removes
 * it, counts a harvest and starts the next job. A dead plant comes back only through a paid
 * Collect, which resets the count. The harvest count and dead flag are saved.
 */
using Prime31;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    public class EntityPlant : EntityBase
    {
        public bool IsDead { get; private set; }
        /// <summary>
        /// The "revive" value, or -1 when it is not set.
        /// </summary>
        public int ItemRequired { get { return (int)FilterValues.GetValue(EntityData, "revive", -1); } }

        int harvests;
        ComponentJobQueueData jobs;
        TableItem table;

        protected override void Init()
        {
            base.Init();
            jobs = GetData<ComponentJobQueueData>();
            jobs.OnProduceFinish += (_data, _job) => ShowTable();
            jobs.OnDropClaimed += (_data, _job) => OnCollected();
        }

        public override void Start()
        {
            base.Start();
            Grow();
        }

        void Grow()
        {
            // A new job starts only when the plant is alive and neither a job nor a drop is
            // waiting.
            if (!IsDead && !jobs.GotJob() && !jobs.GotDrop())
            {
                jobs.AddJob(jobs.Settings.RecipeList[0].Item.Data);
            }
        }

        public bool Collect(bool _paid)
        {
            // A live plant claims its drop with a capacity check; OnCollected then runs through
            // OnDropClaimed.
            if (!IsDead) return jobs.ClaimDropAll(true);
            // A dead plant needs _paid true; reviving it resets the harvests and starts growing.
            if (!_paid) return false;
            IsDead = false;
            harvests = 0;
            Grow();
            return true;
        }

        void OnCollected()
        {
            if (table != null) UnityEngine.Object.Destroy(table.gameObject);
            harvests++;
            // After the "harvests" value, default 3, the plant dies: the third collect gives
            // harvests 3 and IsDead true.
            IsDead = harvests >= FilterValues.GetValue(EntityData, "harvests", 3);
            Grow();
        }

        void ShowTable()
        {
            // The table is created only when a view exists and no table is shown.
            if (ViewObject == null || table != null) return;
            table = new GameObject("TableItem").AddComponent<TableItem>();
            table.transform.SetParent(ViewObjectTransform, false);
            table.Jobs = jobs;
        }

        protected override void OnViewEnable()
        {
            base.OnViewEnable();
            // When the view appears with a drop already waiting, as after loading, the table is
            // shown.
            if (jobs.GotDrop()) ShowTable();
        }

        public override JsonObject Serialize()
        {
            var result = base.Serialize();
            result["hv"] = harvests;
            result["dead"] = IsDead;
            return result;
        }

        public override void Deserialize(JsonObject _data)
        {
            base.Deserialize(_data);
            harvests = JSONHelper.Get(_data, "hv", 0);
            IsDead = JSONHelper.Get(_data, "dead", false);
        }
    }
}

public class TableItem : MonoBehaviour
{
    public Mimenia.SDK.Entities.ComponentJobQueueData Jobs;

    /// <summary>
    /// Takes the first drop; the list must not be empty.
    /// </summary>
    public Mimenia.SDK.Entities.EntityJob Drop { get { return Jobs.GetDrops()[0]; } }

    public void TryClaim()
    {
        Jobs.ClaimDropAll(true);
    }
}
