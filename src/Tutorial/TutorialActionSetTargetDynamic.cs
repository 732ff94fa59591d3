/*
 * Targets every enabled DynamicTarget whose name matches, with an optional arrow on the first
 * match. It listens to DynamicTarget enable and disable events. It completes once a match exists,
 * or at once when not waiting. With AutoUpdate the listeners outlive this action until the root
 * stage controller stops, so later appearances keep refreshing the targets.
 */
using System.Collections.Generic;
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Tutorial;
public class TutorialActionSetTargetDynamic : TutorialAction
{
	public new const string Name = "Targets/SetTargetDynamic";

	public StringHashed TargetName = "testTarget";

	public bool WaitToAppear = true;

	public bool ApplyArrow;

	[ConditionVisible("ApplyArrow", "true")]
	public Vector3 Side = Vector3.zero;

	[ConditionVisible("ApplyArrow", "true")]
	public float ArrowRotation;

	public bool AutoUpdate;

	private List<DynamicTarget> found;

	protected override void Begin()
	{
		// Dropped first so running Begin again does not add a second stop handler.
		Root.OnStopEvent -= TrueEnd;
		Owner.Targets.Clear();
		Owner.UITargets.Clear();
		GameCamera.UpdateRestrictions();
		DynamicTarget.OnEnabled += CheckTargets;
		DynamicTarget.OnDisabled += ReCheckTargets;
		// An empty TargetName completes at once with empty target lists. With no match and
		// WaitToAppear, the action stays pending until OnEnabled finds one.
		if (!(TargetName.Value == string.Empty) && !CheckTargets())
		{
			if (WaitToAppear)
			{
				return;
			}
		}
		Complete();
	}

	protected override void End()
	{
		if (AutoUpdate)
		{
			// The enable and disable listeners stay attached; TrueEnd detaches them and hides the
			// arrow when the root stops.
			Root.OnStopEvent += TrueEnd;
		}
		else
		{
			DynamicTarget.OnEnabled -= CheckTargets;
			DynamicTarget.OnDisabled -= ReCheckTargets;
		}
	}

	private void TrueEnd(ITutorialStageController _tutorialStageController)
	{
		_tutorialStageController.OnStopEvent -= TrueEnd;
		DynamicTarget.OnEnabled -= CheckTargets;
		DynamicTarget.OnDisabled -= ReCheckTargets;
		FloatingGUI.Hide(_tutorialStageController);
	}

	private void CheckTargets(DynamicTarget _dynamicTarget)
	{
		CheckTargets();
	}

	private void ReCheckTargets(DynamicTarget _dynamicTarget)
	{
		// Only reacts when a target it had found is disabled.
		if (found != null && found.Contains(_dynamicTarget))
		{
			CheckTargets();
		}
	}

	/// <summary>
	/// A match replaces both target lists: objects with an EntityView become entity targets and the
	/// rest become UI targets. With no match the arrow is hidden and returns false, and the
	/// previous target lists are kept.
	/// </summary>
	private bool CheckTargets()
	{
		found = DynamicTarget.Existing.FindAll((DynamicTarget t) => t.Name == TargetName);
		FloatingGUI.Hide(Root);
		if (found.Count > 0)
		{
			if (ApplyArrow)
			{
				FloatingGUI.ArrowShow(Root, found.First().transform, Side, ArrowRotation);
			}
			Owner.Targets.Clear();
			Owner.UITargets.Clear();
			foreach (DynamicTarget dynamicTarget in found)
			{
				EntityView entityView = dynamicTarget.GetComponent<EntityView>();
				if (entityView != null)
				{
					Owner.Targets.Add(entityView.Entity);
				}
				else
				{
					Owner.UITargets.Add(dynamicTarget.gameObject);
				}
			}
			GameCamera.UpdateRestrictions();
			Complete();
			return true;
		}
		return false;
	}
}
