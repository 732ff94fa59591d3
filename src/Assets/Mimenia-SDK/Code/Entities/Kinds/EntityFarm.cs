namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A field: sown with a seed item, it grows the crop.
    /// </summary>
    public class EntityFarm : EntityBase
    {
        /// <summary>
        /// True when the player has none of the seed and no field grows or holds it: the next sowing is free, so the player can't get stuck.
        /// </summary>
        public static bool IsAllSpent(ItemData _item, object _unused = null)
        {
            return IsAllSpent(_item.id);
        }

        public static bool IsAllSpent(int _itemId)
        {
            var player = Player.Current;
            if (player.Items.ItemCount(_itemId) > 0) return false;
            foreach (var farm in player.Entities.GetEntities<EntityFarm>())
            {
                var jobs = farm.GetData<ComponentJobQueueData>();
                foreach (var job in jobs.GetJobs()) if (job.ID == _itemId) return false;
                foreach (var drop in jobs.GetDrops()) if (drop.ID == _itemId) return false;
            }
            return true;
        }
    }
}
