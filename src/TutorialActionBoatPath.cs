/*
 * Switches the boat to its training path and completes in the same call, so the next step follows
 * immediately.
 */
using Mimenia.SDK.Tutorial;

public class TutorialActionBoatPath : TutorialAction
{
    public const string Name = "Ancient/SetBoatPath";
    public const string Description = "Отправить кораблик по короткому пути";

    protected override void Begin()
    {
        Boat.instance.SetTraningPath();
        Complete();
    }
}
