/*
 * An entity that gives a one-time item reward when selected a second time. It adds the reward item
 * to the player, marks itself as researched, raises a global event, and saves that it has been
 * researched.
 */
using System;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Prime31;

namespace Mimenia.SDK.Entities
{
    public class EntityAncient : EntityBase
    {
        public static event Action<EntityBase> OnEntityResearched;

        public bool HaveRewards { get; private set; }

        protected override void Init()
        {
            base.Init();
            HaveRewards = true;
            // The handler ignores _open and always tries to research.
            GetData<ComponentMapObjectData>().OnSelectSecond += _open => Research();
        }

        void Research()
        {
            if (!HaveRewards) return;
            // The item id comes from the "reward" value and the count from "count"; both default
            // to 1.
            var reward = new Item((int)FilterValues.GetValue(EntityData, "reward", 1), (int)FilterValues.GetValue(EntityData, "count", 1));
            // If the items are refused, the reward stays available for another try.
            if (!Player.Items.AddItem(reward, ViewGameObject, StatisticTag.UseOnTap)) return;
            HaveRewards = false;
            if (OnEntityResearched != null) OnEntityResearched(this);
        }

        public override JsonObject Serialize()
        {
            var result = base.Serialize();
            // "rs" is written only once the reward is taken; a missing key loads as rewards still
            // present.
            if (!HaveRewards) result["rs"] = true;
            return result;
        }

        public override void Deserialize(JsonObject _data)
        {
            base.Deserialize(_data);
            HaveRewards = !JSONHelper.Get(_data, "rs", false);
        }
    }
}
