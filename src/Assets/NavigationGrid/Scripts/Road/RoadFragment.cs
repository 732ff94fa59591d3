/*
 * Single-cell road at the grid origin that only draws itself with the main road's sprite settings.
 * Every editing hook does nothing, it deletes instantly and it costs 0.
 */
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Road;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class RoadFragment : RoadBase
{
	private void Awake()
	{
		Init(new Vector2[]
		{
			Vector2.zero
		});
		// TheRoad.Instance must exist when this Awake runs, which also happens in the editor
		// because of ExecuteInEditMode.
		ReBuild(true, TheRoad.Instance.Settings);
	}

	protected override void CheckCross(RoadPoint roadPoint)
	{
	}

	protected override void RefreshFlags()
	{
	}

	protected override void EditModeOn()
	{
	}

	protected override void EditModeOff()
	{
	}

	public override void SetTags(RoadPoint roadPoint)
	{
	}

	public override IEnumerator Delete()
	{
		yield break;
	}

	protected override int GetPrice()
	{
		return 0;
	}
}
