/*
 * Never calls Complete, so this step holds the tutorial until something else ends it.
 */
using Mimenia.SDK.Tutorial;

public class TutorialActionPause : TutorialAction
{
    protected override void Begin()
    {
        
    }

    protected override void End()
    {
        
    }
}
