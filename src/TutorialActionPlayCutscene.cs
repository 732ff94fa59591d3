/*
 * Plays the assigned cutscene and completes when its finished event fires.
 */
using CinemaDirector;
using Mimenia.SDK.Tutorial;

public class TutorialActionPlayCutscene : TutorialAction
{
    public const string Name = "Cutscene/Play";
    public Cutscene Target;

    protected override void Begin()
    {
        Target.CutsceneFinished += OnFinished;
        Target.Play();
    }

    protected override void End()
    {
        // Ending early unhooks the handler and stops the cutscene, so a later finish cannot
        // complete this step.
        Target.CutsceneFinished -= OnFinished;
        Target.Stop();
    }

    void OnFinished(object _sender, CutsceneEventArgs _cutsceneEventArgs)
    {
        Complete();
    }
}
