/*
 * Specializes the job step for collecting drops: a target counts as done once its job queue holds
 * no drop, and each global drop claim rechecks the targets. The step counts as failed while
 * neither the feed window nor the factory interface is open.
 */
using Mimenia.SDK.Entities;
using System;
using GUIManagerLocal = Mimenia.SDK.GUI.GUIManager;

/// <summary>
/// Часть с каким-либо сбором
/// </summary>
public class TutorialPrefabJobCollect : TutorialPrefabJobAction
{
    public new const string Name = "Entities/JobCollectDrop";

    private Action checkEvent;

    protected override void Subscribe(Action _callThis)
    {
        // Collecting needs no recipe, so the recipe stage in the base class receives null.
        Item = null;
        checkEvent = _callThis;
        ComponentJobQueueData.OnGlobalDropsClaimed += Callback;
    }

    protected override void Unsubscribe()
    {
        ComponentJobQueueData.OnGlobalDropsClaimed -= Callback;
    }

    private void Callback(ComponentJobQueueData _componentJobQueueData)
    {
        checkEvent();
    }

    protected override bool CheckComplete(ComponentJobQueueData _job)
    {
        return !_job.GotDrop();
    }

    protected override bool CheckFailed()
    {
        if (GUIManagerLocal.IsWindowOpened<UIFeedBase>()) return false;
        if (GUIManagerLocal.IsWindowOpened<FactoryInterface>()) return false;
        return true;
    }
}
