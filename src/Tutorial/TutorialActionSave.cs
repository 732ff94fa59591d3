/*
 * Saves the current player's game with fixed flags and completes at once.
 */
using Mimenia.SDK;
using Mimenia.SDK.Tutorial;
public class TutorialActionSave : TutorialAction
{
	public new const string Name = "Misc/SaveGame";

	protected override void Begin()
	{
		Player.Current.Save(true, false);
		Complete();
	}
}
