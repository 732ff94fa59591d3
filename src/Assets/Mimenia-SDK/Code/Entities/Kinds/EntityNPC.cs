/*
 * A visiting NPC that asks for items and pays currency. Start builds a single-task quest from the
 * entity's values and raises OnArrived. A second selection while the quest is ready takes the
 * items, adds the reward, raises OnSold and destroys the NPC. EntityCustomer adds a greeting
 * bubble and animation.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using UnityEngine;

namespace Mimenia.SDK
{
    public class EntityNPC : EntityBase
    {
        public event Action<EntityNPC> OnArrived;
        public event Action<EntityNPC, QuestInfo> OnSold;

        public bool IsWaitingForQuest { get; private set; }
        public QuestInfo Quest { get; private set; }

        protected override void Init()
        {
            base.Init();
            GetData<ComponentMapObjectData>().OnSelectSecond += _open => Sell();
        }

        public override void Start()
        {
            base.Start();
            Quest = new QuestInfo
            {
                tasks = new List<QuestTask> { new QuestTask((int)FilterValues.GetValue(EntityData, "want", 101), (int)FilterValues.GetValue(EntityData, "count", 1)) },
                rewards = new List<Item> { new Item(ItemDatabase.instance.basicCurrencyId, (int)FilterValues.GetValue(EntityData, "reward", 10)) }
            };
            IsWaitingForQuest = true;
            if (OnArrived != null) OnArrived(this);
        }

        void Sell()
        {
            // Selling needs an open quest whose ready flag is set.
            if (!IsWaitingForQuest || !Quest.ready) return;
            Player.Items.RemoveItems(Quest.tasks.ConvertAll(_t => (Item)_t), ViewGameObject, StatisticTag.UseOnTap);
            // The reward is added with NoCheck, so no capacity check applies.
            Player.Items.AddItems(Quest.rewards, ViewGameObject, StatisticTag.UseOnTap, ProcessMethod.NoCheck);
            IsWaitingForQuest = false;
            if (OnSold != null) OnSold(this, Quest);
            Destroy();
        }
    }

    public class EntityCustomer : EntityNPC
    {
        public void PlayHello(Sprite _icon)
        {
            // The bubble is shown with the icon at BubbleNode, with 2f and null passed as the
            // remaining arguments.
            Bubbles.ShowIcon(BubbleNode, _icon, 2f, null);
            var animator = ViewGameObject != null ? ViewGameObject.GetComponentInChildren<Animator>() : null;
            if (animator != null) animator.SetTrigger(Animator.StringToHash("Hello"));
        }
    }
}
