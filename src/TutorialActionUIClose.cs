/*
 * Closes the given window, or every window when none is assigned, then completes.
 */
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;

public class TutorialActionUIClose : TutorialAction
{
    public const string Name = "Windows/CloseWindow";

    public WindowBase Target;

    protected override void Begin()
    {
        if (Target == null)
        {
            GUIManager.Instanse.CloseAllWindows();
        }
        else if (Target.IsOpened)
        {
            Target.Close();
        }
        Complete();
    }
}
