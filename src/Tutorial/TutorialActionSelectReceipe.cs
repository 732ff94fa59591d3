/*
 * Makes one recipe entry in an open production or feed window the only UI target.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Tutorial;
public class TutorialActionSelectReceipe : TutorialAction
{
	public new const string Name = "Targets/UISelectReceipe";

	public new const string Description = "Указывает рецепт интерфейса в качетсве цели. Окно производства уже должно быть открыто на этот момент";

	public ItemData Data;

	protected override void Begin()
	{
		Owner.UITargets.Clear();
		// The factory interface is searched first, then the feed UI. If neither has the item,
		// UITargets stays empty.
		GameObject itemObject = FactoryInterface.GetItemObject(Data) ?? UIFeedBase.GetItemObject(Data);
		if (itemObject == null)
		{
			Debug.LogWarning("No recepie for item found! Abort!");
		}
		else
		{
			Owner.UITargets.Add(itemObject);
		}
		// Camera restrictions are refreshed because the target set changed.
		GameCamera.UpdateRestrictions();
		Complete();
	}
}
