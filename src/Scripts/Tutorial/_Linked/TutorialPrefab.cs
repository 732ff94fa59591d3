/*
 * Runs its stages one after another. Begin copies the list into sourceStages before OnBegin, so
 * any stage a subclass adds during the run is temporary. End destroys those added stages and
 * restores the copied list, so each run starts from the same stages. TryContinue ends the current
 * stage and moves to the next. After the last stage it asks OnStageChangedLast whether to finish,
 * ask again, or pause.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Mimenia.SDK;
using Mimenia.SDK.Tutorial;

public class TutorialPrefab : TutorialBranch<TutorialStage>
{
    public const string Name = "Branch/Linear";

    private List<TutorialStage> sourceStages = new List<TutorialStage>();

    public override event Action<ITutorialStageController> OnStartEvent;
    public override event Action<ITutorialStageController> OnStopEvent;

    bool paused;

    /// <summary>
    /// Добавляет этап - диалоговое окно.
    /// </summary>
    /// <param name="_string">Ключ в таблице для строки Default.</param>
    /// <param name="_hideNextButton">Скрывать или нет кнопку "Далее".</param>
    protected TutorialAction AddDialog(StringLocale _string, bool _hideNextButton, UITutorialInterface.TutorialPosition _position = UITutorialInterface.TutorialPosition.TopLeft, bool _doNotWait = false)
    {
        // An unassigned string adds a weak dialog-close stage instead of a dialog.
        if(!_StringLocale.IsAssigned(_string))
        {
            var closeAction = AddStage<TutorialStageDialogClose>();
            closeAction.Weak = true;
            return closeAction;
        }
        else
        {
            var dialog = AddStage<TutorialStageDialog>();
            dialog.Text = _string;
            dialog.HideNextButton = _hideNextButton;
            dialog.Position = _position;
            dialog.DoNotWait = _doNotWait;
            return dialog;
        }
    }

    protected void AddPause()
    {
        AddStage<TutorialActionPause>();
    }

    protected sealed override void Begin()
    {
        sourceStages.Clear();
        sourceStages.AddRange(Stages);
        OnStartEvent.Execute(this);

        OnBegin();
        // If ContinueOnEmpty returns false for an empty list, the else branch finds no stage at
        // index 0 and the branch waits.
        if(Stages.Count == 0 && ContinueOnEmpty())
        {
            TryContinue();
        }
        else
        {
            paused = false;
            stageIndex = 0;
            if(currentStage != null)
                currentStage.StageBegin();
        }
    }

    protected virtual bool ContinueOnEmpty()
    {
        return true;
    }

    protected sealed override void End()
    {
        if(currentStage != null)
            currentStage.StageEnd();

        GameCamera.Disallow(this);
        GameCamera.Unblock(this);

        OnEnd();

        OnStopEvent.Execute(this);
        currentStage = null;
        // Only stages missing from the copy are destroyed; the list itself is emptied by the Clear
        // below.
        for(int i = Stages.Count - 1; i >= 0; i--)
        {
            if(!sourceStages.Contains(Stages[i]))
                Stages[i].Destroy();
        }
        Stages.Clear();
        Stages.AddRange(sourceStages);
    }

    protected virtual void OnBegin() { }
    protected virtual void OnEnd() { }

    protected enum StateRes { Continue, Repeat, Stop}

    protected virtual StateRes OnStageChangedLast()
    {
        return StateRes.Continue;
    }
    protected virtual void OnStageChanged(TutorialStage _completeStage)
    {

    }

    /// <summary>
    /// Jumps to any stage. It ends the current stage, selects _newStage by index, and clears the
    /// complete flag of each later stage. For example, jumping to stage 1 of 4 resets stages 2 and
    /// 3. A null or unknown stage completes the branch.
    /// </summary>
    public override void StateChange(TutorialStage _newStage)
    {
        if(currentStage != null)
        {
            currentStage.StageEnd();
            OnStageChanged(currentStage);
        }
        currentStage = _newStage;
        for(int i = stageIndex + 1; i < Stages.Count; i++)
        {
            Stages[i].ResetComplete();
        }
        if(currentStage != null)
            currentStage.StageBegin();
        else
        {
            currentStage = null;
            Complete();
        }
    }

    public override void TryContinue()
    {
        // A Stop result sets paused. The next call then skips ending and advancing, and either
        // starts the stage at stageIndex or completes the branch when that index is past the end.
        if(!paused)
        {
            if(currentStage != null)
            {
                currentStage.StageEnd();
                OnStageChanged(currentStage);
                stageIndex++;
            }
            // Reached when the last stage has just finished. A hook that appends stages and
            // returns Continue makes the range check below start the first added stage.
            if(stageIndex == Stages.Count)
            {
                StateRes state;
                do
                {
                    // Repeat calls the hook again at once, so an override must eventually return
                    // Continue or Stop.
                    state = OnStageChangedLast();
                } while(state == StateRes.Repeat);

                if(state == StateRes.Stop)
                {
                    paused = true;
                    return;
                }
            }
        }

        paused = false;
        if(stageIndex >= 0 && stageIndex < Stages.Count)
        {
            currentStage = Stages[stageIndex];
            currentStage.StageBegin();
        }
        else
        {
            currentStage = null;
            Complete();
        }
    }
}
