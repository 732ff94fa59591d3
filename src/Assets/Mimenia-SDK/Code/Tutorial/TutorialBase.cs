/*
 * Runs an ordered list of stages one at a time, with stageIndex -1 meaning no stage. Begin starts
 * stage 0, TryContinue moves on once the current stage is complete, and StateChange jumps to any
 * stage. Running past the end or landing on an unknown stage stops the run. The constructor
 * attaches handlers to the instance events that mirror start and stop into the static Active list
 * and the global events. Break ends the stages like Stop but skips OnStop and OnStopEvent.
 */
using JetBrains.Annotations;
using Mimenia.SDK.Entities;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Mimenia.SDK.Tutorial
{
  [Serializable, ExecuteInEditMode]
  public class TutorialBase : MonoBehaviour, ITutorialStageController
  {
    public List<TutorialStage> Stages = new List<TutorialStage>();

    protected int stageIndex = -1;
    protected readonly List<EntityBase> targets = new List<EntityBase>();
    protected readonly List<GameObject> uiTargets = new List<GameObject>();

    private List<Func<bool>> conditions;
    private bool isPlaying;
    public static readonly List<TutorialBase> Active = new List<TutorialBase>(5);
    protected bool isWeak;

    public static event Action<TutorialBase> OnGlobalStartEvent, OnGlobalStopEvent;
    public static event Action<TutorialBase, int> OnGlobalContinueEvent;
    public static event Action<TutorialBase, TutorialStage> OnGlobalStageBegin, OnGlobalStageEnd;
    public event Action<ITutorialStageController> OnStartEvent, OnStopEvent;

    public TutorialBase()
    {
      // These handlers live on the instance events, so setting them to null, as Destroy does after
      // Stop, also drops the Active bookkeeping.
      OnStartEvent += t => { Active.Add(this); if (OnGlobalStartEvent != null) OnGlobalStartEvent(this); };
      OnStopEvent += t => { Active.Remove(this); if (OnGlobalStopEvent != null) OnGlobalStopEvent(this); };
    }

    public virtual bool IsWeak { get { return isWeak; } set { isWeak = value; } }

    [CanBeNull] public TutorialStage Stage
    {
      get { return stageIndex >= 0 && stageIndex < Stages.Count ? Stages[stageIndex] : null; }
      // A stage missing from Stages gets IndexOf -1, so the getter then yields null.
      private set { stageIndex = value != null ? Stages.IndexOf(value) : -1; }
    }

    public ITutorialStageController Root { get { return this; } }
    public List<EntityBase> Targets { get { return targets; } }
    public List<GameObject> UITargets { get { return uiTargets; } }
    public TutorialStage currentStage { get { return Stage; } }
    public List<Func<bool>> Conditions { get { return conditions ?? (conditions = new List<Func<bool>>()); } }

    public virtual bool IsPlaying() { return isPlaying; }

    protected virtual void OnBegin() { }

    public void Begin()
    {
      if (Stages.Count == 0 || IsPlaying())
      {
        // Reached only with an empty Stages list: the run never starts, but OnStopEvent still
        // fires so listeners see it end. A run that is already playing is left alone without any
        // event.
        if (!IsPlaying() && OnStopEvent != null) OnStopEvent(this);
        return;
      }

      // Sets the field rather than the property, so an override of the IsWeak setter is not
      // involved. isPlaying is set before OnBegin so overrides already see the run as playing.
      isWeak = false;
      isPlaying = true;
      Targets.Clear();
      OnBegin();

      if (OnStartEvent != null) OnStartEvent(this);

      stageIndex = 0;
      if (Stage != null)
      {
        if (OnGlobalStageBegin != null) OnGlobalStageBegin(this, Stage);
        Stage.StageBegin();
      }
      else
      {
        Stop();
      }
    }

    protected virtual void OnStop() { }

    public void Stop()
    {
      if (!IsPlaying()) return;

      FloatingGUI.SetActive();

      if (Stage != null)
      {
        if (OnGlobalStageEnd != null) OnGlobalStageEnd(this, Stage);
        Stage.StageEnd();
      }
      Stage = null; IsWeak = false;
      isPlaying = false;
      FloatingGUI.Hide(this);

      OnStop();
      if (OnStopEvent != null) OnStopEvent(this);
      GameCamera.Unblock(this);
      GameCamera.Disallow(this);
    }

    public void Break()
    {
      if (!IsPlaying()) return;
      IsWeak = true;

      FloatingGUI.SetActive();

      if (Stage != null)
      {
        if (OnGlobalStageEnd != null) OnGlobalStageEnd(this, Stage);
        Stage.StageEnd();
      }
      Stage = null; IsWeak = false;
      isPlaying = false;
      FloatingGUI.Hide(this);

      GameCamera.Unblock(this);
      GameCamera.Disallow(this);
    }

    public void Destroy()
    {
      Stop();
      OnStopEvent = null;
      Destroy(gameObject);
    }

    public void StateChange(TutorialStage _newStage)
    {
      if (Stage != null)
      {
        if (OnGlobalStageEnd != null) OnGlobalStageEnd(this, Stage);
        Stage.StageEnd();
      }
      Stage = _newStage;
      if (Stage != null)
      {
        Stage.StageBegin();
      }
      else
      {
        Stop();
      }
    }

    public void TryContinue()
    {
      if (Stage == null || !Stage.IsComplete) return;

      if (OnGlobalStageEnd != null) OnGlobalStageEnd(this, Stage);
      Stage.StageEnd();
      // Example: with 3 stages, completing index 2 moves to 3, the getter returns null and the run
      // stops. The continue event still reports 3.
      stageIndex++;

      if (OnGlobalContinueEvent != null) OnGlobalContinueEvent(this, stageIndex);
      if (Stage != null)
      {
        Stage.StageBegin();
      }
      else
      {
        Stop();
      }
    }

    protected virtual void OnEnable()
    {
      RefreshLinks();
    }

    public void RefreshLinks()
    {
      // Walks backwards so that RemoveAt on a null entry doesn't shift entries still to visit.
      // Nested stage controllers are relinked recursively.
      for (int i = Stages.Count - 1; i >= 0; i--)
      {
        TutorialStage t = Stages[i];
        if (t == null)
        {
          Stages.RemoveAt(i);
          continue;
        }
        t.Owner = this;
        if (t is ITutorialStageController)
          (t as ITutorialStageController).RefreshLinks();
      }
    }

    public Transform GetNode() { return transform; }

    public int GetCost()
    {
      int sum = 0;
      // Sums the stage costs; an empty list gives 0.
      foreach (var s in Stages) sum += s.GetCost();
      return sum;
    }
  }

  [ExecuteInEditMode] public class TutorialStageView : MonoBehaviour
  {
    [NonSerialized] public bool IsDestroyed;
    public TutorialStage Target;
    public Transform Transform;
    public int SiblingIndex;
  }
}
