/*
 * Waits for the boat quest cargo to be fully loaded.
 */
using Mimenia.SDK.Tutorial;

public class TutorialActionBoatSend : TutorialAction
{
    public const string Name = "Ancient/LoadBoatPath";
    public const string Description = "Выполнить квест корабля";

    protected override void Begin()
    {
        var quests = Mimenia.SDK.Player.Current.BoatQuests;

        // With one active quest and an empty bonus list the step waits for onFullLoad; more quests
        // or any bonus count as done.
        if (quests.ActiveQuests.Count > 1 || quests.BonusList.Count > 0)
        {
            Complete();
            return;
        }

        quests.onFullLoad += OnFullLoad;
    }

    void OnFullLoad()
    {
        Complete();
        Mimenia.SDK.Player.Current.BoatQuests.onFullLoad -= OnFullLoad;
    }
}
