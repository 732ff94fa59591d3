/*
 * Completes on one of several built-in game events chosen by Event. Begin hooks the matching event
 * to Complete and End unhooks the same one, so both switches must list the same cases and Event
 * must not change while the condition runs. Customer sales are hooked on each NPC target; the
 * other events live on the player's board quests or on static events. The private Complete
 * overloads accept events that pass quest or customer arguments and ignore those arguments.
 */
using Mimenia.SDK.Entities;
using Mimenia.SDK.Quests;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// Некоторые встроенные ивенты
    /// </summary>
    public class TutorialConditionEvents : TutorialCondition
    {
        public new const string Name = "Conditions/EventsHardcoded";

        public EventType Event;

        /// <summary>
        /// Runs the action on each target of type T and skips all others.
        /// </summary>
        private void ForEachTarget<T>(System.Action<T> _act) where T : EntityBase
        {
            foreach (var target in Owner.Targets)
            {
                T entity = target as T;
                if (entity != null)
                    _act(entity);
            }
        }

        protected override void Begin()
        {
            switch (Event)
            {
                case EventType.OnCustomerSell:
                    // Only NPCs in the target list are watched, and a sale by any one of them
                    // completes.
                    ForEachTarget<EntityNPC>(_t => _t.OnSold += Complete);
                    break;
                case EventType.OnPlaneGotReward:
                    // A reward that is already ready completes the condition at once, without
                    // hooking the event.
                    if (Player.Current.BoardQuests.IsRewardReady)
                    {
                        Complete();
                        return;
                    }
                    Player.Current.BoardQuests.OnGotReward += Complete;
                    break;
                case EventType.OnPlaneCollectReward:
                    // No readiness check here; only a collect that happens after Begin completes
                    // the condition.
                    Player.Current.BoardQuests.OnCollect += Complete;
                    break;
                case EventType.OnPlaneInterfaceLoaded:
                    UIOrdersInterface.OnAllItemsLoad += Complete;
                    break;
                case EventType.OnPlaneSent:
                    UIOrdersInterface.OnSend += Complete;
                    break;
                case EventType.OnMobSelect:
                    UIAncient.OnMobSelect += Complete;
                    break;
				case EventType.OnQuestShow:
					QuestLine.OnShowClicked += Complete;
					break;
            }
        }

        /// <summary>
        /// Mirrors Begin; for OnPlaneGotReward the unhook also runs when Begin completed early, and
        /// then there is nothing to remove.
        /// </summary>
        protected override void End()
        {
            switch (Event)
            {
                case EventType.OnCustomerSell:
                    ForEachTarget<EntityNPC>(_t => _t.OnSold -= Complete);
                    break;
                case EventType.OnPlaneGotReward:
                    Player.Current.BoardQuests.OnGotReward -= Complete;
                    break;
                case EventType.OnPlaneCollectReward:
                    Player.Current.BoardQuests.OnCollect -= Complete;
                    break;
                case EventType.OnPlaneInterfaceLoaded:
                    UIOrdersInterface.OnAllItemsLoad -= Complete;
                    break;
                case EventType.OnPlaneSent:
                    UIOrdersInterface.OnSend -= Complete;
                    break;
                case EventType.OnMobSelect:
                    UIAncient.OnMobSelect -= Complete;
                    break;
				case EventType.OnQuestShow:
					QuestLine.OnShowClicked -= Complete;
					break;
            }
        }

        private void Complete(QuestInfo _questInfo)
        {
            Complete();
        }

        private void Complete(EntityNPC _entityCustomer, QuestInfo _questInfo)
        {
            Complete();
        }

        /// <summary>
        /// A new value needs a case in both Begin and End.
        /// </summary>
        public enum EventType
        {
            OnCustomerSell,
            OnPlaneInterfaceLoaded,
            OnPlaneSent,
            OnPlaneGotReward,
            OnPlaneCollectReward,
            OnMobSelect,
			OnQuestShow
        }
    }
}
