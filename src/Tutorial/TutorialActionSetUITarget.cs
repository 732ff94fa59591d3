/*
 * Replaces the UI targets with the inspector's object list and refreshes camera restrictions.
 */
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Tutorial;
public class TutorialActionSetUITarget : TutorialAction
{
	public new const string Name = "Targets/UISelect";

	public new const string Description = "Указывает элемент интерфейса в качетсве цели.";

	public GameObject[] Data = new GameObject[1];

	protected override void Begin()
	{
		Owner.UITargets.Clear();
		// Entries are added as they are, in array order.
		Owner.UITargets.AddRange(Data);
		GameCamera.UpdateRestrictions();
		Complete();
	}
}
