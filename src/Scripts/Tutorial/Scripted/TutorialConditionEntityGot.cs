/*
 * Completes once the player owns at least Count entities of the given data; entities that are
 * still builders count only when IncludeNotComplete is set. Begin counts the existing ones. If
 * there are too few, it listens for entity creation and finished builds and recounts on each
 * matching event.
 */
using Mimenia.SDK.Entities;
using UnityEngine;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// Появилась сущность
    /// </summary>
    public class TutorialConditionEntityGot : TutorialCondition
    {
        public new const string Name = "Conditions/EntityGot";

        public EntityData Entity;
        [Tooltip("Включать ли ещё не достроенные здания в расчёт?")]
        public bool IncludeNotComplete;
        [Tooltip("Необходимое минимальное количество сущностей данного вида для продолжения. Строящиеся не включены в расчёт")]
        public int Count = 1;

        protected override void Begin()
        {
            var entities = Player.Current.Entities.GetEntities(Entity);
            int availableCount = 0;
            for (int i = entities.Count - 1; i >= 0; --i)
            {
                // Example: Count 2, one finished entity and one still a builder; with
                // IncludeNotComplete false the count is 1, so the condition waits.
                if (IncludeNotComplete || !(entities[i] is EntityBuilder))
                    availableCount++;
            }
            if (availableCount >= Count)
            {
                Complete();
                return;
            }
            EntityBuilder.OnGlobalBuilt += OnBuilt;
            EntityBase.OnEntityCreate += OnBuilt;
        }

        protected override void End()
        {
            EntityBuilder.OnGlobalBuilt -= OnBuilt;
            EntityBase.OnEntityCreate -= OnBuilt;
        }

        /// <summary>
        /// Adapter for the one-argument event; the entity it passes is treated as built.
        /// </summary>
        private void OnBuilt(EntityBase _entityBase)
        {
            OnBuilt(_entityBase, true);
        }

        private void OnBuilt(EntityBase _entityBase, bool _isBuilt)
        {
            if (_isBuilt && _entityBase.EntityData == Entity)
            {
                if (IncludeNotComplete || !(_entityBase is EntityBuilder))
                {
                    // After the view is created, End then Begin removes the hooks and recounts
                    // from scratch, so hooks are never doubled and a count that is now met
                    // completes.
                    _entityBase.ViewObjectCreate();
                    End();
                    Begin();
                }
            }
        }
    }
}
