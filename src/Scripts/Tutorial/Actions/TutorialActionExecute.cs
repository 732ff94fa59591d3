/*
 * Runs the assigned delegate once and completes at once.
 */
using Mimenia.SDK;
using Mimenia.SDK.Tutorial;

public class TutorialActionExecute : TutorialAction {
    public System.Action Action;

    protected override void Begin() {
        Action.Execute();
        Complete();
    }
}
