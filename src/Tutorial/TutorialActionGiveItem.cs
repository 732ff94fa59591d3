/*
 * Gives or takes away the listed items for the current player as one tutorial step, then completes
 * at once. Before the item change it picks a game object to pass along with it: the view of the
 * first target entity that has one, otherwise the first live UI target, otherwise null.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tutorial;
public class TutorialActionGiveItem : TutorialAction
{
	public new const string Name = "Player/Items";

	public DisplayType Display;

	[Tooltip("Если истина - предметы добавятся игроку. Ложь - отнимутся")]
	public bool AddMode = true;

	[Tooltip("Предметы. Игнорируются любые ограничения или нехватка")]
	public Item[] Items = new Item[1];

	protected override void Begin()
	{
		GameObject target = null;
		foreach (Mimenia.SDK.Entities.EntityBase tutorialEntity in Owner.Targets)
		{
			if (tutorialEntity != null && tutorialEntity.ViewObject)
			{
				target = tutorialEntity.ViewGameObject;
				break;
			}
		}
		// Entity views take priority; UI targets are only looked at when no entity target had a
		// view object.
		if (target == null)
		{
			foreach (GameObject tutorialUITarget in Owner.UITargets)
			{
				if (tutorialUITarget)
				{
					target = tutorialUITarget;
					break;
				}
			}
		}
		if (AddMode)
		{
			// NoCheck is passed, so the add ignores limits or shortages.
			Player.Current.Items.AddItems(Items, target, Mimenia.SDK.Plugins.StatisticTag.TUTORIAL, ProcessMethod.NoCheck, Display);
		}
		else
		{
			// Each removal is capped at what the player owns: asking for 5 of an item while
			// holding 3 removes 3, and holding none removes 0.
			Item[] toRemove = new Item[Items.Length];
			for (int i = toRemove.Length - 1; i >= 0; i--)
			{
				toRemove[i] = new Item(Items[i].id, Mathf.Min((int)Items[i].Count, Player.Current.Items.ItemCount(Items[i].id)));
			}
			Player.Current.Items.RemoveItems(toRemove, target, Mimenia.SDK.Plugins.StatisticTag.TUTORIAL);
		}
		Complete();
	}
}
