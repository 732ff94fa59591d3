/*
 * Triggers the ship desk controller's box initialisation, then completes immediately without
 * waiting for anything.
 */
using Mimenia.SDK.Tutorial;

public class TutorialActionBoatBoxInit : TutorialAction
{
    public const string Name = "Ancient/InitBoxes";
    public const string Description = "Показать ящики";

    protected override void Begin()
    {
        DeskShipController.Instance.BoatBoxInit();
        Complete();
    }
}
