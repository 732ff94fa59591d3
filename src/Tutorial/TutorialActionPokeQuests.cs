/*
 * Starts every quest list of the current player again with Begin(false) and completes at once.
 */
using Mimenia.SDK;
using Mimenia.SDK.Tutorial;
public class TutorialActionPokeQuests : TutorialAction
{
	public new const string Name = "Misc/PokeQuests";

	protected override void Begin()
	{
		foreach (CBQuestManager.QuestList questList in Player.Current.Quests.AllQuests)
		{
			questList.Begin(false);
		}
		Complete();
	}
}
