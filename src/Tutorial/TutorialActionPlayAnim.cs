/*
 * Drives an animation on every entity view and UI target. A Mecanim Animator is used when present,
 * with the chosen mode deciding how the name is applied; otherwise a Spine SkeletonAnimation is
 * looked for. The action completes right after all targets are handled.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Tutorial;
public class TutorialActionPlayAnim : TutorialAction
{
	/// <summary>
	/// Selects how AnimationName is used on an Animator: as a state to play, as a trigger, or as a
	/// bool parameter.
	/// </summary>
	public enum Mode
	{
		Animation = 0,
		Trigger = 1,
		Bool = 2,
	}

	public new const string Name = "Visual/PlayAnim";

	public Mode UsageMode;

	public string AnimationName = "idle";

	[ConditionVisible("UsageMode", "Bool")]
	public bool IsEnabled = true;

	protected override string Autoname()
	{
		// For example, AnimationName "idle" in Trigger mode gives "PlayAnim: idle as Trigger".
		return "PlayAnim: " + AnimationName + " as " + UsageMode;
	}

	protected override void Begin()
	{
		foreach (Mimenia.SDK.Entities.EntityBase target in Owner.Targets)
		{
			PlayOn(target.ViewGameObject);
		}
		foreach (GameObject uiTarget in Owner.UITargets)
		{
			PlayOn(uiTarget);
		}
		Complete();
	}

	private void PlayOn(GameObject _target)
	{
		if (_target == null)
		{
			return;
		}
		Animator animator = _target.GetComponentInChildren<Animator>();
		if (!animator)
		{
			// Spine fallback: it only sets the animation name, so UsageMode and IsEnabled have no
			// effect on it.
			SkeletonAnimation skeleton = _target.GetComponentInChildren<SkeletonAnimation>();
			if (skeleton != null)
			{
				skeleton.AnimationName = AnimationName;
			}
			else
			{
				Debug.LogWarning("Object " + _target.name + " does not have MechAnim/Spine animator components!");
			}
		}
		else
		{
			// The same hash is used as a state name in Animation mode and as a parameter name in
			// the other modes.
			int stateNameHash = Animator.StringToHash(AnimationName);
			switch (UsageMode)
			{
			case Mode.Animation:
				// Only layer 0 is checked before playing.
				if (animator.HasState(0, stateNameHash))
				{
					animator.Play(stateNameHash);
				}
				else
				{
					Debug.LogWarning("Object " + _target.name + " does not have animaion with name " + AnimationName);
				}
				break;
			case Mode.Trigger:
				animator.SetTrigger(stateNameHash);
				break;
			case Mode.Bool:
				animator.SetBool(stateNameHash, IsEnabled);
				break;
			}
		}
	}
}
