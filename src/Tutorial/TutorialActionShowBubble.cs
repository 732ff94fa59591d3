/*
 * Shows or hides speech bubbles over target entities and UI targets. It uses either the standard
 * icon bubble or a custom bubble prefab with a limited lifetime.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Tutorial;
public class TutorialActionShowBubble : TutorialAction
{
	public new const string Name = "Visual/Bubble";

	public bool DoHideBubbles;

	[Tooltip("Иконка для показа стандартного иконного пузырька")]
	[ConditionVisible("DoHideBubbles", "false")]
	public Sprite Icon;

	[Header("Нестандартный пузырек. Icon применяется к нему если он имеет тип IconBubble")]
	[ConditionVisible("DoHideBubbles", "false")]
	public Bubble CustomBubble;

	[Tooltip("Если не проставлена - иконки появяться над всеми указанными целями")]
	public bool FirstTargetOnly = true;

	[Tooltip("Время жизни пузырька")]
	[ConditionVisible("DoHideBubbles", "false")]
	public float Time = 5f;

	protected override void Begin()
	{
		// Entities without a view are skipped. With FirstTargetOnly only the first usable entity
		// gets a bubble, and UI targets are used only when no entity qualified.
		foreach (Mimenia.SDK.Entities.EntityBase target in Owner.Targets)
		{
			if (target == null || target.ViewObject == null)
			{
				continue;
			}
			ApplyBubble(target.ViewObjectTransform);
			if (FirstTargetOnly)
			{
				Complete();
				return;
			}
		}
		foreach (GameObject uiTarget in Owner.UITargets)
		{
			ApplyBubble(uiTarget.transform);
			if (FirstTargetOnly)
			{
				Complete();
				return;
			}
		}
		Complete();
	}

	private void ApplyBubble(Transform target)
	{
		if (DoHideBubbles)
		{
			Bubbles.Hide(target);
			return;
		}
		// Without a custom bubble the standard icon bubble is shown for Time.
		if (CustomBubble == null)
		{
			Bubbles.ShowIcon(Bubbles.GetBubbleNode(target), Icon, Time, null);
			return;
		}
		Bubble bubble = Bubbles.BPrefab(CustomBubble.gameObject);
		IconBubble iconBubble = bubble as IconBubble;
		if (iconBubble != null && Icon != null)
		{
			iconBubble.Set(Icon);
		}
		BubbleGroup bubbleGroup = Bubbles.ShowCustom(Bubbles.GetBubbleNode(target), new Bubble[1] { bubble });
		// A Time of zero or below leaves the custom bubble group in place indefinitely.
		if (Time > 0f)
		{
			Object.Destroy(bubbleGroup.gameObject, Time);
		}
	}
}
