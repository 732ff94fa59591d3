/*
 * Represents an entity that lives in a yard, and turns job-queue events and its own state changes
 * into animator parameters and walking for a YardUnit view. Init connects production start and
 * finish to the PRODUCE and IDLE handling, a claimed drop to a collect animation, and a second
 * selection to a one-shot click animation coroutine. Start attaches the animal to the nearest
 * matching yard if none is set yet. While the view is enabled, clicks on the animal can be
 * redirected to its yard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK.Entities;

[RequireComponent(typeof(ComponentJobQueue), typeof(ComponentAnimator), typeof(ComponentMapObject))]
public class EntityAnimal : EntityBase
{
	EntityYard yard;
	public EntityYard Yard
	{
		get { return yard; }
		set
		{
			yard = value;
			// Re-runs state handling for the current state, so walking area and path follow the
			// new yard; without a view this does nothing.
			OnStateChanged(CurrentEntityState);
		}
	}

	YardUnit _unit;
	public YardUnit unit { get { return _unit; } private set { _unit = value; } }

	ComponentJobQueueData jobs;

	ComponentAnimatorData anims;

	static int IsHungry = Animator.StringToHash("IsHungry");
	static int IsReady = Animator.StringToHash("IsReady");
	static int Collect = Animator.StringToHash("Collect");
	static int Click = Animator.StringToHash("Click");

	protected override void Init()
	{
		base.Init();

		jobs = GetData<ComponentJobQueueData>();
		anims = GetData<ComponentAnimatorData>();

		// These handlers call OnStateChanged directly rather than StateChange, so they change
		// animation and walking but leave CurrentEntityState and the components' states untouched.
		jobs.OnProduceBegin += (_data, _job) => OnStateChanged(EntityState.PRODUCE);
		jobs.OnProduceFinish += (_data, _job) => OnStateChanged(EntityState.IDLE);

		jobs.OnDropClaimed += (_data, _job) =>
			{
				anims.SetBool(IsHungry, true);
				anims.SetBool(IsReady, false);
				anims.SetTrigger(Collect);
			};

		var csmo = GetData<ComponentMapObjectData>();
		csmo.OnSelectSecond += _b =>
			{
				// The guard keeps repeated second selections from starting overlapping click
				// animations; the coroutine runs on the unit because only a MonoBehaviour can
				// start coroutines.
				if (animRoutine == null)
				{
					animRoutine = unit.StartCoroutine(clickAnim());
				}
			};

		csmo.IsDynamic = true;

	}

	Coroutine animRoutine;
	/// <summary>
	/// Stops walking and fires Click, then waits one frame so an animator update has processed the
	/// trigger before the clip length is read, and then waits that long.
	/// </summary>
	IEnumerator clickAnim()
	{
		unit.StopWalking();
		anims.SetTrigger(Click);

		yield return null;

		yield return new WaitForSeconds(unit.appearance.CurrentAnimationTime());

		// Cleared before the state is reassigned, because OnStateChanged stops any non-null
		// animRoutine and would otherwise stop this running coroutine.
		animRoutine = null;
		// Self-assignment goes through StateChange, which restores the idle or produce behaviour
		// that the click interrupted.
		CurrentEntityState = CurrentEntityState;
	}

	public override void Start()
	{
		base.Start();

		if (Yard == null)
		{
			var yard = FindYard();

			if (yard != null)
			{
				yard.UnitAdd(this, true);
			}
		}
	}

	EntityYard FindYard()
	{
		// Prefers yards for this animal's EntityData that still have room, and falls back to full
		// ones; squared distance is enough because it is only compared. For yards 3 and 5 units
		// away (9 and 25), the first wins; it returns null if no yard matches.
		var yards = Controller.GetEntities<EntityYard>().FindAll(_t => _t.UnitType == EntityData && _t.Units.Count < _t.MaxUnits);

		if (yards.Count == 0)
		{
			yards = Controller.GetEntities<EntityYard>().FindAll(_t => _t.UnitType == EntityData);
		}

		float minDist = float.MaxValue;
		EntityYard result = null;
		foreach (var item in yards)
		{
			float d = (item.ViewObjectWorldPosition - ViewObjectWorldPosition).sqrMagnitude;
			if (d < minDist)
			{
				result = item;
				minDist = d;
			}
		}
		return result;
	}

	protected override EntityState OnStateChanged(EntityState _newState)
	{
		// Without a view there is no unit or animator to drive, so the state passes through
		// unchanged.
		if (ViewObject == null) { return _newState; }

		// Any state change cancels a running click animation.
		if (animRoutine != null)
		{
			unit.StopCoroutine(animRoutine);
			animRoutine = null;
		}

		switch (_newState)
		{
		case EntityState.STATIC:
			unit.StopWalking();
			anims.SetBool(IsHungry, false);
			anims.SetBool(IsReady, false);
			break;
		case EntityState.PRODUCE:
			anims.SetBool(IsHungry, false);
			anims.SetBool(IsReady, false);
			if (Yard != null)
			{
				// The walking area is inset by 0.25 on each axis, so a 4 by 3 yard gives 3.75 by
				// 2.75.
				unit.Set(Vector3.zero, Yard.YardSize.x - 0.25f, Yard.YardSize.y - 0.25f);
				unit.MoveAround(Yard.GetPath(), null);
			}
			break;
		case EntityState.NONE:
		case EntityState.IDLE:
			unit.StopWalking();
			// A pending drop shows the ready pose; otherwise the animal shows as hungry.
			if (jobs.GotDrop())
			{
				anims.SetBool(IsHungry, false);
				anims.SetBool(IsReady, true);
			}
			else
			{
				anims.SetBool(IsHungry, true);
				anims.SetBool(IsReady, false);
			}
			// Random.Range with int arguments excludes the maximum, so this fires Idle1, Idle2 or
			// Idle3.
			anims.SetTrigger("Idle" + Random.Range(1, 4));
			break;
		}

		return _newState;
	}

	protected override GameObject ViewObjectInstantiate(EntityData _entity)
	{
		var viewObject = Instantiate(_entity.prefab);
		// Reuses a YardUnit on the prefab or adds one; unlike the base version, the prefab is not
		// deactivated before instantiating.
		unit = viewObject.GetComponent<YardUnit>();
		if (unit == null) unit = viewObject.AddComponent<YardUnit>();
		unit.InitManual();
		return unit.gameObject;
	}

	protected override void OnViewEnable()
	{
		base.OnViewEnable();
		GameCamera.OnClickEntity += PassToYard;
	}

	protected override void OnViewDisable()
	{
		base.OnViewDisable();
		GameCamera.OnClickEntity -= PassToYard;
		// The reference is cleared so that a later selection can start a new click animation.
		animRoutine = null;
	}

	public bool PassAllClicksToYard;

	/// <summary>
	/// Redirects long presses on this animal's own view, or every click when PassAllClicksToYard is
	/// set, to the yard's transform; any other transform is returned unchanged.
	/// </summary>
	protected virtual Transform PassToYard(Transform _transform, bool _isLongPress)
	{
		if (!_isLongPress && !PassAllClicksToYard) { return _transform; }
		if (_transform != ViewObjectTransform) { return _transform; }
		return Yard != null ? Yard.ViewObjectTransform : _transform;
	}
}
