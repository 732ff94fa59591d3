/*
 * Marks the owning tutorial as weak each time it begins, then clears the flag and completes as
 * soon as this action's stage is reached.
 */
using UnityEngine;
using Mimenia.SDK.Tutorial;

public class TutorialActionConditionsEnd : TutorialAction
{
	public const string Name = "Misc/ConditionsEnd";

	private void OnEnable()
	{
		Tutorials.OnBegin += OnBegin;
	}
	private void OnDisable()
	{
		Tutorials.OnBegin -= OnBegin;
	}

	private void OnBegin(Tutorial _tutorial, int _playCount)
	{
		// The flag is cleared in Begin only when Owner is itself a Tutorial.
		if(ReferenceEquals(_tutorial, Owner))
			_tutorial.IsWeak = true;
	}

	protected override void Begin()
	{
		Tutorial tutorial = Owner as Tutorial;
		if(tutorial != null)
			tutorial.IsWeak = false;

		Complete();
	}
}
