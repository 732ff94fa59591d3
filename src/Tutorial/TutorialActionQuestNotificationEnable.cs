/*
 * Sets the static quest notification switch, which stays set after the tutorial, and completes at
 * once.
 */
using UnityEngine;
using Mimenia.SDK.Tutorial;
public class TutorialActionQuestNotificationEnable : TutorialAction
{
	public new const string Name = "Windows/QuestNotificationEnabled";

	public bool IsEnabled = true;

	protected override void Begin()
	{
		UIQuestNotification.IsEnabled = IsEnabled;
		Complete();
	}
}
