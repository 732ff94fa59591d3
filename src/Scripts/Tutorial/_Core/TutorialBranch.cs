/*
 * Generic base for controllers that own an ordered list of child stages, kept as components on the
 * same GameObject. AddStage creates the component, hides it in the inspector, sets its Owner to
 * this branch and inserts it. RemoveStage drops it from the list and destroys it. Targets, UI
 * targets, conditions and IsWeak all forward to this branch's own owner, so a nested branch sees
 * those of the controller above it.
 */
using UnityEngine;
using System.Collections.Generic;
using Mimenia.SDK.Tutorial;
using System;
using Mimenia.SDK;
using Mimenia.SDK.Entities;

public abstract class TutorialBranch<T> : TutorialAction, ITutorialStageController where T : TutorialStage
{
    [HideInInspector]
    public List<T> Stages = new List<T>();

    protected int stageIndex;

    public virtual TutorialStage currentStage
    {
        get
        {
            // An index of -1, or one past the end, gives null.
            return stageIndex >= 0 && stageIndex < Stages.Count ? Stages[stageIndex] : null;
        }
        protected set
        {
            // IndexOf returns -1 for a stage that is not in the list.
            stageIndex = Stages.IndexOf(value as T);
        }
    }

    public bool IsWeak
    {
        get { return Owner.IsWeak; }
        set { Owner.IsWeak = value; }
    }

    public override int GetCost()
    {
        return 2;
    }

    public virtual TutorialStage AddStage(Type _type, int _position = -1)
    {
        TutorialStage stage = gameObject.AddComponent(_type) as TutorialStage;
        stage.hideFlags = HideFlags.HideInInspector;

        stage.Owner = this;

        // A negative position appends; otherwise the stage is inserted before that index.
        if(_position < 0)
        {
            Stages.Add(stage as T);
        }
        else
        {
            Stages.Insert(_position, stage as T);
        }

        return stage;
    }
    public TP AddStage<TP>(int _position = -1) where TP : TutorialStage
    {
        return AddStage(typeof(TP), _position) as TP;
    }

    protected TutorialStage LastStage()
    {
        if(Stages.Count == 0)
            return null;
        return Stages[Stages.Count - 1];
    }

    public void RemoveStage(TutorialStage _stage)
    {
        // A stage that is not in this list is neither removed nor destroyed.
        if(!Stages.Remove(_stage as T))
            return;
        _stage.Destroy();
    }

    public void RemoveStage(int _position)
    {
        RemoveStage(Stages[_position]);
    }

    public void UpdateFromObjects()
    {

    }

    public abstract event Action<ITutorialStageController> OnStartEvent;
    public abstract event Action<ITutorialStageController> OnStopEvent;

    public List<EntityBase> Targets
    {
        get { return Owner.Targets; }
    }

    public List<GameObject> UITargets
    {
        get { return Owner.UITargets; }
    }

    public List<Func<bool>> Conditions
    {
        get { return Owner.Conditions; }
    }

    public abstract void StateChange(TutorialStage _stage);

    public abstract void TryContinue();

    public Transform GetNode()
    {
        return View.Transform;
    }

    protected virtual void OnEnable()
    {
        RefreshLinks();
    }
    /// <summary>
    /// Owner is NonSerialized and so is not kept after a reload. OnEnable rebuilds the links,
    /// recursing into nested controllers.
    /// </summary>
    public void RefreshLinks()
    {
        foreach(T t in Stages)
        {
            if(t == null)
                continue;
            t.Owner = this;

            var controller = t as ITutorialStageController;
            if(controller != null)
                controller.RefreshLinks();
        }
    }

}
