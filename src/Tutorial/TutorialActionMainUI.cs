/*
 * Hides or shows the main UI from the Show flag and completes at once.
 */
using UnityEngine;
using Mimenia.SDK.Tutorial;
public class TutorialActionMainUI : TutorialAction
{
	public new const string Name = "Windows/ShowHideMainUI";

	public bool Show;

	protected override void Begin()
	{
		UIEventManager.SetMainUIHidden(!Show);
		Complete();
	}
}
