/*
 * Begins all child stages at once and completes when every child has completed, or when the first
 * one does if AnyIsFine is set. Its currentStage is always null, so a child's Complete calls
 * TryContinue here directly. End stops the children that are not complete and releases the camera
 * permission and block held under this branch.
 */
using System;
using UnityEngine;
using Mimenia.SDK.Tutorial;
using Mimenia.SDK;

public sealed class TutorialParallel : TutorialBranch<TutorialPrefab>
{
    public const string Name = "Branch/Parallel";

    [Tooltip("Если истина, то достаточно завершения одной из веток для перехода к следующему этапу")]
    public bool AnyIsFine;

    public override event Action<ITutorialStageController> OnStartEvent;
    public override event Action<ITutorialStageController> OnStopEvent;

    public override TutorialStage currentStage
    {
        get { return null; }
    }

    protected override void Begin()
    {
        OnStartEvent.Execute(this);
        // An empty branch completes immediately instead of waiting.
        if(Stages.Count == 0)
        {
            Complete();
        }
        else
        {
            foreach(var stage in Stages)
                stage.StageBegin();
        }
    }

    protected override void End()
    {
        foreach(var stage in Stages)
            if(!stage.IsComplete)
                stage.StageEnd();

        GameCamera.Disallow(this);
        GameCamera.Unblock(this);
        OnStopEvent.Execute(this);
    }

    public override void StateChange(TutorialStage _stage)
    {
       
    }

    public override void TryContinue()
    {
        if(IsComplete)
            return;

        // Example: with three children and only two complete, this returns without completing;
        // AnyIsFine would complete on the first.
        if(!AnyIsFine)
        {
            foreach(var stage in Stages)
                if(!stage.IsComplete)
                    return;
            Complete();
        }
        else
        {
            foreach(var stage in Stages)
                if(stage.IsComplete)
                {
                    Complete();
                    return;
                }
        }
    }
}
