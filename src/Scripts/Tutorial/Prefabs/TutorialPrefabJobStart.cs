/*
 * Specializes the job step for starting production: a target counts as done once its queue has a
 * job, and a farm also counts when it holds a drop waiting to be collected. Each global production
 * start rechecks the targets. Yard entities stay targeted even when they have no pending job. The
 * window that must stay open depends on the category of the first target.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Plugins;
using System;
using GUIManagerLocal = Mimenia.SDK.GUI.GUIManager;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// Инструкция вида: нажми на что-то, выбери продукцию, задай производство
    /// </summary>
    public class TutorialPrefabJobStart : TutorialPrefabJobAction
    {
        public new const string Name = "Entities/JobStart";

        /// <summary>
        /// When set, the player is given whatever recipe components for Item they lack as soon as
        /// the step begins.
        /// </summary>
        public bool AddLacking;

        private Action checkEvent;

        protected override void Subscribe(Action _callThis)
        {
            if (AddLacking)
            {
                // Runs at step start, before the stages exist; Item must be set and have a recipe.
                Items.Item[] lacking = Player.Current.Items.NotEnought(Item.GetRecipe().Components);
                if (lacking != null && lacking.Length > 0)
                {
                    Player.Current.Items.AddItems(lacking, null, StatisticTag.TUTORIAL);
                }
            }
            checkEvent = _callThis;
            ComponentJobQueueData.OnGlobalProduceBegin += Callback;
        }

        protected override void Unsubscribe()
        {
            ComponentJobQueueData.OnGlobalProduceBegin -= Callback;
        }

        private void Callback(ComponentJobQueueData _componentJobQueueData, EntityJob _entityJob)
        {
            checkEvent();
        }

        protected override bool LeaveTarget(EntityBase _ent)
        {
            return _ent is EntityYard;
        }

        protected override bool CheckComplete(ComponentJobQueueData _job)
        {
            // A farm whose crop has already grown has a drop instead of a job, and that still
            // counts as started.
            if (_job.Entity is EntityFarm)
            {
                return _job.GotJob() || _job.GotDrop();
            }
            else
            {
                return _job.GotJob();
            }
        }

        protected override bool CheckFailed()
        {
            // An empty target list is logged and treated as a failure.
            if (Owner.Targets.Count == 0)
            {
                UnityEngine.Debug.LogError("No targets selected: Entities/JobStart in " + Root);
                return true;
            }

            // Factories need FactoryInterface open; every other category needs UIFeedBase.
            if (Owner.Targets[0].EntityData.Category != EntityCategory.Factory)
            {
                if (GUIManagerLocal.IsWindowOpened<UIFeedBase>()) return false;
            }
            else
            {
                if (GUIManagerLocal.IsWindowOpened<FactoryInterface>()) return false;
            }
            return true;
        }
    }
}
