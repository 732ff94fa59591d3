/*
 * Completes once the player holds all Required items in their amounts, as judged by
 * CanRemoveItems. Begin checks at once and otherwise listens to inventory updates. An update
 * triggers the full check only when its item id is one of the required ones.
 */
using Mimenia.SDK.Items;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// Получение определенных ресурсов
    /// </summary>
    public class TutorialConditionItems : TutorialCondition
    {
        public new const string Name = "Conditions/Items";

        /// <summary>
        /// Игрок должен собрать указанное количество предметов для выполнения условия
        /// </summary>
        [UnityEngine.Tooltip("Игрок должен собрать указанное количество предметов для выполнения условия")]
        public Item[] Required;

        protected override void Begin()
        {
            if (Check())
            {
                Complete();
                return;
            }
            Player.Current.Items.ItemsUpdatedEvent += Check;
        }

        protected override void End()
        {
            Player.Current.Items.ItemsUpdatedEvent -= Check;
        }

        /// <summary>
        /// Example: if Required holds item id 5, an update for id 7 returns at once, while one for
        /// id 5 runs the full check.
        /// </summary>
        private void Check(int _pId, int _pCount, Plugins.StatisticTag pStatisticTag)
        {
            bool sufficient = false;
            foreach (Item item in Required)
            {
                if (item.id == _pId)
                {
                    sufficient = true;
                    break;
                }
            }
            if (!sufficient) return;
            if (Check())
                Complete();
        }

        private bool Check()
        {
            return Player.Current.Items.CanRemoveItems(Required);
        }
    }
}
