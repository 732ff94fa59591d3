/*
 * Guides the player through speeding up a job on a target entity. OnBegin picks the job component
 * and chooses the starting state from whether the speed-up button is showing and whether the job
 * is running. It then hooks the button's show and hide callbacks, the job's finish event and, for
 * builders, entity destruction. Every state change calls UpdateStage, which sets the camera
 * permissions, the arrow and the hint for that state. The step completes when a builder is
 * destroyed outside clearing, or in OpenUp when there is no tent to open.
 */
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Plugins;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// Ускорение
    /// </summary>
    public class TutorialPrefabSpeedup : TutorialPrefab
    {
        public new const string Name = "Entities/SpeedUp";

		/// <summary>
		/// Слот открыт, но мы не можем открыть его, так как нет джоб
		/// </summary>
		public StringLocale TextNoJobs;
		/// <summary>
		/// In OpenUp a builder shows TextNoJobs and gets the arrow; when this is false, OpenUp
		/// completes the step instead.
		/// </summary>
		public bool OpenTents = true;

        public StringLocale TextTap;
        public StringLocale TextSpeedup;

        [UnityEngine.Header("Misc")]
        public bool UnblockOpenPart;
        /// <summary>
        /// Finishes the current job right after the first state has been shown.
        /// </summary>
        public bool InstantComplete;

        /// <summary>
        /// Current state; the button callbacks and the finish event change it, and UpdateStage
        /// applies it.
        /// </summary>
        private StageType stage;
        private ComponentJobQueueData job;
        protected override void OnBegin()
        {
            job = null;
            // Scans from the end, so the last target that has a job component wins.
            for (int i = Owner.Targets.Count - 1; i >= 0; --i)
            {
                job = Owner.Targets[i].GetData<ComponentJobQueueData>();
                if (job != null) break;
            }

            if (job == null)
            {
                UnityEngine.Debug.LogError("No targets or targets does not have Job component");
                Complete();
                return;
            }

            // A visible button means the entity is already selected; otherwise a running job needs
            // a tap and an idle one goes to OpenUp.
            if (UISpeedUpButton.Current == null) stage = job.GotJob() ? StageType.Select : StageType.OpenUp;
            else stage = StageType.DoSpeedup;

            
            job.OnProduceFinish += OnFinish;
            if (job.Entity is EntityBuilder)
            {
                // Destroying a builder completes the step unless the destroy is part of clearing.
                job.Entity.OnThisEntityDestroy += OnComplete;
            }

            // These are single static slots that are assigned rather than added to, so OnEnd
            // resets them to null.
            UISpeedUpButton.OnShow = () =>
            {
                stage = StageType.DoSpeedup;
                UpdateStage();
            };

            UISpeedUpButton.OnHide = () =>
            {
                stage = job.GotJob() ? StageType.Select : StageType.OpenUp;
                UpdateStage();
            };

            AddPause();
            UpdateStage();

            if (InstantComplete)
                job.DoCurrentJob();
        }

        /// <summary>
        /// Applies the current state to the camera, arrow and hint; it does nothing once the step
        /// is complete, and it completes the step when no job exists.
        /// </summary>
        private void UpdateStage()
        {
            if (IsComplete)
            {
                UnityEngine.Debug.LogWarning("Stage was complete, yet this is called...");
                return;
            }
            if (job == null)
            {
                Complete();
                return;
            }
            switch (stage)
            {
                // Select: point at the entity and move and zoom the camera there; input is limited
                // to that entity unless UnblockOpenPart is set.
                case StageType.Select:
                    if (UnblockOpenPart)
                    {
                        GameCamera.Allow(this, GameCamera.Restrictions.Everything);
                    }
                    else
                    {
                        GameCamera.Allow(this, GameCamera.Restrictions.None, new[] { job.Entity });
                    }
                    
                    FloatingGUI.ArrowShow(Root, job.Entity.ViewObjectTransform);
                    if (_StringLocale.IsAssigned(TextTap))
                    {
                        UITutorialInterface.Show(TextTap, null, UITutorialInterface.TutorialPosition.TopLeft);
                    }
                    GameCamera.instance.Show(job.Entity.ViewObjectWorldPosition);
                    GameCamera.instance.Zoom(GameCamera.ZoomLevel.Close, false);
                    break;
                // DoSpeedup: only the speed-up button accepts input, and the arrow points at it.
                case StageType.DoSpeedup:
                    UITargets.Clear();
                    UITargets.Add(UISpeedUpButton.Current.gameObject);
                    GameCamera.Allow(this, GameCamera.Restrictions.None, null, UITargets);
                    if (UISpeedUpButton.Current != null)
                        FloatingGUI.ArrowShow(Root, UISpeedUpButton.Current.transform);
                    if (_StringLocale.IsAssigned(TextSpeedup))
                    {
                        UITutorialInterface.Show(TextSpeedup, null, UITutorialInterface.TutorialPosition.TopRight);
                    }
                    break;
                // OpenUp: reached when the job has finished or none is running; only a builder
                // with OpenTents keeps the step going, and anything else completes it.
                case StageType.OpenUp:
                    GameCamera.Allow(this, GameCamera.Restrictions.None, new[] { job.Entity });
                    if (job.Entity is EntityBuilder && OpenTents)
                    {
						GUIManager.Instanse.CloseAllWindows();
						if (_StringLocale.IsAssigned(TextNoJobs))
						{
							UITutorialInterface.Show(TextNoJobs, null, UITutorialInterface.TutorialPosition.TopLeft);
						}
						FloatingGUI.ArrowShow(Root, job.Entity.ViewObjectTransform);
						GameCamera.instance.Show(job.Entity.ViewObjectWorldPosition);
						GameCamera.instance.Zoom(GameCamera.ZoomLevel.Close, false);
                    }
					else
					{
						Complete ();
					}
                    break;
            }
        }

        /// <summary>
        /// Clears the static button callbacks and removes the event hooks added in OnBegin.
        /// </summary>
        protected override void OnEnd()
        {
            UITutorialInterface.Hide(true);
            UISpeedUpButton.OnShow = null;
            UISpeedUpButton.OnHide = null;
            GameCamera.Disallow(this);
            FloatingGUI.Hide(Root);
            if (job != null)
            {
                job.OnProduceFinish -= OnFinish;
                job.Entity.OnThisEntityDestroy -= OnComplete;
            }
        }

        /// <summary>
        /// Job finished: moving to OpenUp completes the step for anything that is not a builder.
        /// </summary>
        private void OnFinish(ComponentJobQueueData _componentJobQueueData, 
            EntityJob _entityJob)
        {
            stage = StageType.OpenUp;
            UpdateStage();
        }

        private void OnComplete(bool _isClearing)
        {
            if (!_isClearing)
            {
                Complete();
            }
        }

        /// <summary>
        /// The three states rendered by UpdateStage.
        /// </summary>
        private enum StageType
        {
            Select = 0,
            DoSpeedup,
            OpenUp
        }
    }
}
