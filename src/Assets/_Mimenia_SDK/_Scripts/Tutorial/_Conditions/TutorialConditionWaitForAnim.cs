/*
 * Waits for the longest current animation among the target units to finish. Begin gathers Unit
 * components from the view objects of the owner's entity targets, then from its UI targets. With
 * FirstTargetOnly set, it stops at the first unit found. It completes at once if no unit is found.
 */
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialConditionWaitForAnim : TutorialCondition
{
	public const string Name = "Conditions/WaitForAnim";

	public bool FirstTargetOnly = true;

	readonly List<Unit> targets = new List<Unit>();

	protected override void Begin()
	{
		foreach(var target in Owner.Targets)
		{
			Unit u = (target.ViewObject != null) ? target.ViewObject.GetComponent<Unit>() : null;
			if(u != null)
			{
				targets.Add(u);
				if(FirstTargetOnly)
					break;
			}
		}

		if(!FirstTargetOnly || targets.Count == 0)
		{
			foreach(var target in Owner.UITargets)
			{
				Unit u = target.GetComponent<Unit>();
				if(u != null)
				{
					targets.Add(u);
					if(FirstTargetOnly)
						break;
				}
			}
		}

		if(targets.Count == 0)
		{
			Complete();
		}
		else
		{
			StartCoroutine(waitRoutine());
		}
	}

	IEnumerator waitRoutine()
	{
		// пропускаем кадр, чтобы обновились все данные у юнитов
		yield return null;

		// нас интересует какая из анимаций длится дольше, на неё и ждём
		float time = 0;
		foreach(Unit t in targets)
		{
			time = Mathf.Max(time, t.appearance.CurrentAnimationTime());
		}
		// Subtracts the current frame's delta. For example, an animation reporting 1.0 s at 60 fps
		// waits about 0.983 s.
		time -= Time.deltaTime;

		if(time > 0)
			yield return new WaitForSeconds(time);
		Complete();
	}

	protected override void End()
	{
		targets.Clear();
	}
}
