/*
 * Checks whether an item is gone everywhere: not in the player's items and not queued or waiting
 * as a drop on any farm.
 */
namespace Mimenia.SDK.Entities
{
    public class EntityFarm : EntityBase
    {
        /// <summary>
        /// The second parameter is ignored.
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
