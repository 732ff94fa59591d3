/*
 * Base component for every tutorial step. A controller, held in Owner, drives each stage through
 * StageBegin and StageEnd, which set IsPlaying and IsComplete and call the Begin and End hooks. A
 * subclass calls Complete when it is done. Complete advances the owner only if this stage is the
 * owner's current stage, or if the owner reports no current stage, as a parallel branch does.
 */
using Mimenia.SDK.Tutorial;
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace Mimenia.SDK.Tutorial
{
	/// <summary>
	/// Контроллеры взаимодействия с игроком (показать область, текст, занять камеру, завершить при определённых обстоятельствах)
	/// </summary>
	public abstract class TutorialStage : MonoBehaviour, ITutorialStage
	{
        #region EDITSPACE
        #endregion

        public ITutorialStageController Root
        {
            get
            {
                return Owner.Root;
            }
        }

        [NonSerialized]
        public ITutorialStageController Owner;

        [NonSerialized]
        public TutorialStageView View;

        public const string Name = "";
        public const string Description = "";

        public abstract int GetCost();

        public static event Action<TutorialStage> OnStageBegin;

        /// <summary>
        /// Обработал ли этап всё, что требовалось от него на данном этапе.
        /// </summary>
        public bool IsComplete { get; protected set; }

        public bool IsPlaying { get; protected set; }

        public void ResetComplete()
        {
            IsComplete = false;
        }

        protected void Complete()
        {
            // Makes Complete idempotent, so a second call does not advance the owner again.
            if(IsComplete)
                return;
            IsComplete = true;

            if(Owner.currentStage == this || Owner.currentStage == null)
                Owner.TryContinue();
        }

        /// <summary>
        /// Запустить корутину которая закончит шаг через определённое время (незначительная задержка для того, чтобы объекты отображались в группах через GetChild(), например).
        /// </summary>
        protected void CompleteDelayed(float _time = 0)
        {
            if(!IsComplete)
               Tutorials.Current.StartCoroutine(completeDelayed(_time));
        }
        IEnumerator completeDelayed(float _time = 0)
        {
            // IsComplete is set before the wait so that Complete calls during the delay return
            // early. TryContinue then runs regardless of which stage is current.
            IsComplete = true;
            // A negative time waits a single frame instead.
            yield return _time >= 0 ? new WaitForSeconds(_time) : null;
            Owner.TryContinue();
        }

        protected void EnableUpdate()
        {
            // StageUpdate then runs on each Tutorials.OnUpdate until StageEnd unsubscribes it.
            Tutorials.OnUpdate += StageUpdate;
        }

        public void StageBegin()
        {
            IsPlaying = true;
            // Cleared before Begin so that a stage can complete synchronously inside Begin.
            IsComplete = false;
            OnStageBegin.Execute(this);

            Begin();
        }
        public void StageEnd()
        {
            IsPlaying = false;
            IsComplete = true;
            Tutorials.OnUpdate -= StageUpdate;
            End();
        }

        protected virtual void Reset()
        {
            // Unity calls Reset when the component is added or reset in the editor, so new stages
            // are hidden from the hierarchy and the inspector.
            hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
        }

        protected virtual void Begin() { }
        protected virtual void StageUpdate() { }
        protected virtual void End() { }

        public void Destroy()
        {
            // Passes allowDestroyingAssets as true, so components stored in prefab assets can also
            // be removed.
            DestroyImmediate(this, true);
        }

        [HideInInspector]
        public string customName;
        protected virtual string Autoname()
        {
            string staticName = this.GetType().GetStaticFieldValue<string>("Name", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);

            // Keeps the segment after the last slash, so "Conditions/WindowOpen" gives
            // "WindowOpen"; a name with no slash is returned whole.
            string[] path = staticName.Split('/');
            return path[path.Length - 1];
        }
        /// <summary>
        /// Hides the Unity object name. A non-empty customName takes precedence, and setting the
        /// property stores only customName.
        /// </summary>
        public new string name
        {
            get
            {
                return string.IsNullOrEmpty(customName) ? Autoname() : customName;
            }
            set
            {
                customName = value;
            }
        }
    }
}
