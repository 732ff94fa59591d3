/*
 * Replaces the boat quest bonus list with the configured items and completes immediately.
 */
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tutorial;

public class TutorialActionResetBoatRewards : TutorialAction
{
    public const string Name = "Ancient/ResetBoatRewards";
    public const string Description = "Задать определенную награду для корабля";

    public List<Item> Bonuses = new List<Item>();

    protected override void Begin()
    {
        QuestManagerBoat manager = Mimenia.SDK.Player.Current.BoatQuests;
        // Clearing first leaves only the configured bonuses; an empty Bonuses list leaves no
        // bonuses at all.
        manager.BonusList.Clear();
        manager.BonusList.AddRange(Bonuses);
        Complete();
    }
}
