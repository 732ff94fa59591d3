/*
 * Runs a tutorial step that makes the player tap one of the target entities, pick a recipe or
 * action in its window and then finish the job on the targets. OnBegin copies Owner.Targets into
 * inTargets, drops targets whose job is already done and builds the stage chain, in which later
 * stages can jump back to an earlier point. While the flow sits on waitStage, StageUpdate polls
 * CheckFailed and the recipe drag-end event tests the jobs; both lead to Fail. Fail either
 * completes the step or goes through failStage into a retry. Subclasses supply the completion
 * test, the failure test and the event that triggers CheckConditions.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tutorial;
using System;
using System.Collections.Generic;
using UnityEngine;
using UITutorialInterfaceLocal = UITutorialInterface;
using GUIManagerLocal = Mimenia.SDK.GUI.GUIManager;

/// <summary>
/// Инструкция вида: нажми на что-то, сделай что-то (бонус \ покупка), нажми на кнопку Отмена. Сбор ресурсов с грядки, например
/// </summary>
public abstract class TutorialPrefabJobAction : TutorialPrefab
{
	/// <summary>
	/// Если истина, то достаточно выполнить действие для любой из сущностей для засчитывания шага.
	/// </summary>
	[Tooltip("Если истина, то достаточно выполнить действие для любой из сущностей для засчитывания шага.")]
	public bool OneIsEnough = true;

    /// <summary>
    /// Passed to the recipe selection stage in OnBegin, after Subscribe has run, so a subclass may
    /// change it inside Subscribe.
    /// </summary>
    public ItemData Item;

    /// <summary>
    /// Когда требуется нажать на объект.
    /// </summary>
    [Tooltip("Когда требуется нажать на объект.")]
    public StringLocale TextTap;

    /// <summary>
    /// Когда требуется выполнить действие (сбор, покупка и т.д.)
    /// </summary>
    [Tooltip("Когда требуется выполнить действие (сбор, покупка и т.д.)")]
    public StringLocale TextAction;

    /// <summary>
    /// Когда игрок сделал что-то не то (не засадил все грядки, не поставил производство и т.д.)
    /// </summary>
    [Tooltip("Когда игрок сделал что-то не то (не засадил все грядки, не поставил производство и т.д.)")]
    public StringLocale TextFail;

    /// <summary>
    /// UnblockOpenPart lets the camera move freely while the player looks for the target, and
    /// blocks it again right after the tap.
    /// </summary>
    [Header("Misc")]
    public bool UnblockOpenPart;
    /// <summary>
    /// When true, completion and failure leave windows open, the UI close stage is skipped and the
    /// failure dialog goes top right.
    /// </summary>
    public bool DoNotCloseWindow;
   
	/// <summary>
	/// Adds a camera move stage after the tap dialog.
	/// </summary>
	public bool MoveCamera = true;
   
    /// <summary>
    /// Pending jobs of the filtered targets; rebuilt by each FilterTargets call and scanned by
    /// CheckConditions.
    /// </summary>
    private List<ComponentJobQueueData> jobs;
    /// <summary>
    /// The pause stage during which failure is watched; StageUpdate and OnReciepeDragEnd act only
    /// while it is current.
    /// </summary>
    private TutorialStage waitStage;
    /// <summary>
    /// Where Fail jumps to start the failure message and the retry loop.
    /// </summary>
    private TutorialStage failStage;

    /// <summary>
    /// The targets as they were at start; Owner.Targets is rebuilt from this copy on each filter
    /// and restored from it in OnEnd.
    /// </summary>
    private List<EntityBase> inTargets;
    /// <summary>
    /// Set by Fail: true sends the retry back to the entity arrow, false sends it back to the
    /// recipe selection.
    /// </summary>
    private bool isEpicFail;

    protected override sealed void OnBegin()
    {
        // The copy must be taken before FilterTargets, which overwrites Owner.Targets.
        inTargets = new List<Mimenia.SDK.Entities.EntityBase>(Owner.Targets);
        EnableUpdate();
        FilterTargets();

        // Subscribe runs before the stages are added, so any change a subclass makes to Item here
        // reaches the recipe stage below.
        Subscribe(CheckConditionsNR);

        // If the needed window is not open at start, every window is closed so the step begins
        // from a clean screen.
        if (CheckFailed())
        {
            GUIManagerLocal.Instanse.CloseAllWindows();
        }

        if (UnblockOpenPart)
        {
            AddStage<TutorialActionExecute>().Action = () =>
            {
                GameCamera.Allow(this, GameCamera.Restrictions.Everything);
            };
        }

        AddDialog(TextTap, !UnblockOpenPart, UITutorialInterfaceLocal.TutorialPosition.TopLeft, UnblockOpenPart);
        if (MoveCamera)
        {
			AddStage<TutorialActionCameraMove>();
		}

        // Retry point after an epic failure: the arrow points at the first remaining target again.
        TutorialStage repeatStage = AddStage<TutorialActionArrow>().Set(TutorialActionArrow.Mode.FirstEntity, Vector3.up, 0f);
        AddStage<TutorialStageClickEntity>().HighPriority = false;

        if (UnblockOpenPart)
        {
            AddStage<TutorialActionExecute>().Action = () =>
            {
                GameCamera.Disallow(this);
            };
        }

        AddDialog(TextAction, true, UITutorialInterfaceLocal.TutorialPosition.TopRight, false);

        AddStage<TutorialActionSelectReceipe>().Data = Item;

        // Retry point after a wrong drag: LastStage is the recipe selection stage just added.
        TutorialStage repeatStageLater = LastStage();
        AddStage<TutorialActionArrow>().ArrowMode = TutorialActionArrow.Mode.UI2Entity;

        waitStage = AddStage<TutorialActionPause>();
        AddStage<TutorialActionPause>();

        // Fail jumps here; it clears highlighted UI and entities before the failure message.
        TutorialActionClearTarget clear = AddStage<TutorialActionClearTarget>();
        clear.ClearUIs = true;
        clear.ClearEntities = true;
        failStage = clear;
        
        AddStage<TutorialActionArrow>().ArrowMode = TutorialActionArrow.Mode.Hide;

        if (!DoNotCloseWindow)
        {
            AddStage<TutorialActionUIClose>();
        }

        if (!DoNotCloseWindow)
        {
            AddDialog(TextFail, true, UITutorialInterfaceLocal.TutorialPosition.TopLeft, false);
        }
        else
        {
            AddDialog(TextFail, false, UITutorialInterfaceLocal.TutorialPosition.TopRight, true);
        }

        // Last stage of the retry loop: refiltering drops finished targets before the jump.
        // Example: with two fields and one already harvested, the arrow then goes to the other.
        AddStage<TutorialActionExecute>().Action = () =>
        {
            FilterTargets();
            StateChange(isEpicFail ? repeatStage : repeatStageLater);
        };
   
        // While waiting, input is limited to the original targets; the permission is keyed by
        // waitStage so OnEnd can revoke it.
        GameCamera.Allow(waitStage, GameCamera.Restrictions.None, inTargets);

        UIEventManager.onReciepeAfterDragEnd += OnReciepeDragEnd;
    }

    private void OnReciepeDragEnd()
    {
        // Ignored unless waiting; if the conditions are still unmet after a drag, that counts as a
        // non-epic failure.
        if (currentStage != waitStage || IsComplete) return;
        if (!CheckConditions())
            Fail(false);
    }

    private void Fail(bool _isEpic)
    {
		// With OneIsEnough, finishing any one target is enough. Example: three targets and one
		// finished after the drag gives oldCount 3 and a filtered count of 2, so the step
		// completes instead of failing.
		int oldCount = Owner.Targets.Count;
        FilterTargets();

		if (OneIsEnough)
		{
			if (oldCount > Owner.Targets.Count || Owner.Targets.Count == 0)
			{
				Complete();
				return;
			}
		}

        // An epic failure means the needed window was closed, so all windows are closed and the
        // retry starts again from tapping the entity.
        isEpicFail = _isEpic;
        if (_isEpic)
            GUIManagerLocal.Instanse.CloseAllWindows();
        StateChange(failStage);
    }

    protected override sealed void StageUpdate()
    {
        // Called every frame once EnableUpdate has run in OnBegin; a failed check counts only
        // while waiting.
        if (currentStage != waitStage || IsComplete) return;
        if (!CheckFailed()) return;
        Fail(true);
    }

    protected override sealed void OnEnd()
    {
        // Undoes what OnBegin set up: the drag hook, the camera permission keyed by waitStage, the
        // hints, the arrow and the target list.
        UIEventManager.onReciepeAfterDragEnd -= OnReciepeDragEnd;
        GameCamera.Disallow(waitStage);
        UITutorialInterfaceLocal.Hide(true);
        FloatingGUI.Hide(Root);
        RestoreTargets();
        inTargets = null;
        Unsubscribe();
        jobs = null;
    }

    /// <summary>
    /// Subclasses return true to keep a target that has no pending job in Owner.Targets; such a
    /// target still adds nothing to jobs.
    /// </summary>
    protected virtual bool LeaveTarget(EntityBase _ent)
    {
        return false;
    }

    /// <summary>
    /// Rebuilds Owner.Targets from inTargets without the targets that lack a job component or whose
    /// job already passes CheckComplete. The loop walks backwards so that RemoveAt(i) on the fresh
    /// copy removes the same entity as inTargets[i]; only higher indices have been removed at that
    /// point.
    /// </summary>
    private void FilterTargets()
    {
        jobs = new List<ComponentJobQueueData>(inTargets.Count);
        Owner.Targets.Clear();
        Owner.Targets.AddRange(inTargets);
        for (int i = inTargets.Count - 1; i >= 0; --i)
        {
            ComponentJobQueueData job = inTargets[i].GetData<ComponentJobQueueData>();
            if (job == null || CheckComplete(job))
            {
                if (!LeaveTarget(inTargets[i]))
                {
                    Owner.Targets.RemoveAt(i);
                }
            }
            else
            {
                jobs.Add(job);
            }
        }
    }

    private void RestoreTargets()
    {
        Owner.Targets.Clear();
        Owner.Targets.AddRange(inTargets);
    }

    private void CheckConditionsNR()
    {
        CheckConditions();
    }

    /// <summary>
    /// Completes the step when no job in the list is still pending, and returns whether it did; an
    /// empty list completes at once.
    /// </summary>
    private bool CheckConditions()
    {
        bool pending = false;
        for (int i = jobs.Count - 1; i >= 0; --i)
        {
            if (jobs[i] != null && !CheckComplete(jobs[i]))
            {
                pending = true;
                break;
            }
        }
        if (!pending)
        {
            if (!DoNotCloseWindow)
                GUIManagerLocal.Instanse.CloseAllWindows();
            Complete();
        }
        return !pending;
    }

    /// <summary>
    /// CheckFailed reports that the player left the needed window, CheckComplete judges a single
    /// job, and Subscribe must call its argument whenever progress may have happened.
    /// </summary>
    protected abstract bool CheckFailed();
    protected abstract bool CheckComplete(ComponentJobQueueData _job);

    protected abstract void Subscribe(Action _callThis);
    protected abstract void Unsubscribe();
}
