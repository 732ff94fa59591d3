/*
 * Waits until the boat returns, completing at once if it is already available.
 */
using Mimenia.SDK.Tutorial;

public class TutorialActionBoatReturn : TutorialAction
{
    public const string Name = "Ancient/WaitBoatReturn";
    public const string Description = "Дождаться возвращение кораблика";

    protected override void Begin()
    {
        if (Boat.instance.available)
        {
            Complete();
            return;
        }

        Boat.instance.onReturn += InstanceOnOnReturn;
    }

    protected override void End()
    {
        // Unsubscribing here as well covers the step ending before the boat has returned.
        Boat.instance.onReturn -= InstanceOnOnReturn;
    }

    void InstanceOnOnReturn()
    {
        Complete();
        Boat.instance.onReturn -= InstanceOnOnReturn;
    }
}
