/*
 * Replaces each target entity with a new entity of the chosen type. The new entity keeps the old
 * one's ID, view position and controller, and it takes the old one's slot in Owner.Targets, so
 * later actions see the new entity.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
public class TutorialActionReplace : TutorialAction
{
	public new const string Name = "Entities/Replace";

	public EntityData ReplaceType;

	protected override void Begin()
	{
		for (int i = Owner.Targets.Count - 1; i >= 0; i--)
		{
			Mimenia.SDK.Entities.EntityBase target = Owner.Targets[i];
			ushort id = target.ID;
			Vector3 viewObjectPosition = target.ViewObjectPosition;
			EntitiesController controller = target.Controller;
			// Captured before Destroy, so a view is recreated only where the old entity had one.
			bool showView = target.ViewObject != null;
			target.Destroy(false, true);
			Owner.Targets[i] = Mimenia.SDK.Entities.EntityBase.Create(ReplaceType, viewObjectPosition, id, controller);
			if (showView) Owner.Targets[i].ViewObjectCreate();
		}
		Complete();
	}
}
