/*
 * The members a tutorial stage controller exposes: its root controller, the entities and UI
 * objects it targets, its current stage, a list of bool conditions, a weak flag, a stop event, and
 * calls to change stage, TryContinue and RefreshLinks. ITutorialStage is an empty marker
 * interface.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
using UnityEngine;

public interface ITutorialStageController
{
    ITutorialStageController Root { get; }

    List<EntityBase> Targets { get; }

    List<GameObject> UITargets { get; }

    TutorialStage currentStage { get; }

    List<Func<bool>> Conditions { get; }

    bool IsWeak { get; set; }

    event Action<ITutorialStageController> OnStopEvent;

    void StateChange(TutorialStage stage);

    void TryContinue();

    void RefreshLinks();
}

public interface ITutorialStage
{
}
