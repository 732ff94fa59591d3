/*
 * Sends a Tapjoy event in the Tutorial category, named by EventName and with value 0, then
 * completes.
 */
using Mimenia.SDK.Tutorial;

public class TutorialActionTapjoyTrack : TutorialAction
{
    public const string Name = "Statistics/TapjoyTrack";
    public string EventName = "TutorialEvent";

    protected override void Begin()
    {
        TapjoyUnity.Tapjoy.TrackEvent("Tutorial", EventName, 0);

        Complete();
    }
}
