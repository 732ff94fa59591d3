/*
 * Lets the player extend the shared road by dragging a flag in edit mode, adding a cell each time
 * the pointer moves at least half a cell width. It also places the flag at CurrentPoint's cell.
 */
using Mimenia.SDK;
using Mimenia.SDK.Road;
using UnityEngine;

public class RoadFlag : RoadFlagBase
{
	protected override void Drag(ref Transform _draggedObject)
	{
		// Ignores drags outside edit mode and drags already taken by another object.
		if (!TheRoad.Instance.EditMode || _draggedObject != null)
		{
			return;
		}
		_draggedObject = base.transform;
		// A zero lastMousePosition means a new drag, so the first call only records where it
		// started.
		if (this.lastMousePosition == Vector3.zero || this.lastMousePosition == GameCamera.instance.ScreenPointToNavCoord())
		{
			this.lastMousePosition = GameCamera.instance.ScreenPointToNavCoord();
			return;
		}
		float distance = Vector3.Distance(this.lastMousePosition, GameCamera.instance.ScreenPointToNavCoord(Input.mousePosition));
		// With CellWidth 1, the pointer has to move 0.5 units before a cell is added.
		if (distance < TheRoad.Instance.CellWidth/2f)
		{
			return;
		}
		this.lastMousePosition = GameCamera.instance.ScreenPointToNavCoord();
		RoadPoint roadPoint = new RoadPoint(this.lastMousePosition, TheRoad.Instance);
		TheRoad.Instance.AddPoint(roadPoint, false);
		_draggedObject = base.transform;
	}

	public void MoveToCenter()
	{
		// PointToWorld's y is used as world Z; the flag floats at height 0.6. CurrentPoint must
		// not be null.
		base.transform.position = new Vector3(TheRoad.Instance.CurrentPoint.PointToWorld.x, 0.6f, TheRoad.Instance.CurrentPoint.PointToWorld.y);
	}

	public override void MoveToDefault()
	{
		base.transform.position = new Vector3(TheRoad.Instance.CurrentPoint.PointToWorld.x, 0.6f, TheRoad.Instance.CurrentPoint.PointToWorld.y) + this.defaultPosition;
	}
}
