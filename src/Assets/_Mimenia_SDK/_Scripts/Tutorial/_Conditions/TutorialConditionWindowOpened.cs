/*
 * Completes at once if the target window is already open, or later when any window of the same
 * runtime type is reported opened.
 */
using UnityEngine;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;

public class TutorialConditionWindowOpened : TutorialCondition
{
	public const string Name = "Conditions/WindowOpen";

	public WindowBase Target;

	protected override void Begin()
	{
		if(Target.IsOpened)
			Complete();
		else
			GUIManager.OnWindowOpened += Check;
	}

	protected override void End()
	{
		GUIManager.OnWindowOpened -= Check;
	}

	void Check(WindowBase _windowBase)
	{
		if(_windowBase.GetType() == Target.GetType())
		{
			Complete();
			return;
		}
	}
}
