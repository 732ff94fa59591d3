/*
 * Waits for the player to collect a boat quest reward, subscribing to the reward event only when a
 * reward may still be pending.
 */
using Mimenia.SDK.Tutorial;

public class TutorialActionBoatGotReward : TutorialAction
{
    public const string Name = "Ancient/BoatGotReward";
    public const string Description = "Дождаться сбора награды с кораблика";

    protected override void Begin()
    {
        // The step counts as done when the boat is available and no bonus is waiting to be
        // collected.
        if (Boat.instance.available && !Mimenia.SDK.Player.Current.BoatQuests.HaveAvaliableBonus())
        {
            Complete();
            return;
        }

        Mimenia.SDK.Player.Current.BoatQuests.OnGotReward += BoatQuestsOnOnGotReward;
    }

    void BoatQuestsOnOnGotReward()
    {
        Complete();
        Mimenia.SDK.Player.Current.BoatQuests.OnGotReward -= BoatQuestsOnOnGotReward;
    }
}
