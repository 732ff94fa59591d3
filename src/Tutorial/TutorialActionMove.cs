/*
 * Walks the Unit found under each target to a world point. Completion either comes at once or
 * waits until every moved unit has raised OnStop. Entity targets are tried before UI targets.
 */
using System.Collections.Generic;
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Tutorial;
public class TutorialActionMove : TutorialAction
{
	public new const string Name = "Visual/MoveUnit";

	[VectorPositioner]
	public Vector3 Target;

	[Tooltip("Размер зоны в точке назначения, в пределах которой Юнит будет перемещаться. Если оставить ноль - будет стоять на месте.")]
	public Vector2 AreaSize = Vector3.zero;

	[Tooltip("Перемещать лишь первую найденную цель")]
	public bool FirstTargetOnly = true;

	[Tooltip("Ждать ли пока Юнит дойдет до точки.")]
	public bool WaitForComplete = true;

	/// <summary>
	/// Units still walking; StopChecker removes each one, and the action completes when the list
	/// becomes empty.
	/// </summary>
	private List<Unit> waitList = new List<Unit>();

	protected override void Begin()
	{
		waitList.Clear();
		foreach (Mimenia.SDK.Entities.EntityBase target in Owner.Targets)
		{
			// With FirstTargetOnly, the first object that has a Unit is the only one moved;
			// without WaitForComplete the action completes now, otherwise StopChecker completes
			// it.
			if (Move(target.ViewGameObject) && FirstTargetOnly)
			{
				if (!WaitForComplete)
				{
					Complete();
				}
				return;
			}
		}
		foreach (GameObject uiTarget in Owner.UITargets)
		{
			if (Move(uiTarget) && FirstTargetOnly)
			{
				if (!WaitForComplete)
				{
					Complete();
				}
				return;
			}
		}
		// Also covers the case where nothing had a Unit: the list is empty, so the action
		// completes at once instead of waiting forever.
		if (!WaitForComplete || waitList.Count == 0)
		{
			Complete();
		}
	}

	private bool Move(GameObject _object)
	{
		Unit unit = _object.GetComponentInChildren<Unit>();
		if (unit == null)
		{
			return false;
		}
		// The unit is listed and the handler attached before the move is started.
		waitList.Add(unit);
		unit.OnStop += StopChecker;
		unit.MoveAroundGlobal(Target, Vector2.zero);
		return true;
	}

	private void StopChecker(Unit _caller)
	{
		// Detaches, halts the unit and drops it from the wait list, so each unit counts toward
		// completion only once.
		_caller.OnStop -= StopChecker;
		_caller.StopWalking();
		waitList.Remove(_caller);
		if (waitList.Count == 0)
		{
			Complete();
		}
	}
}
