/*
 * Fills the owning tutorial's target list with map entities picked by ID, entity type or category.
 * It can then reorder the list and drop builders. The lookup and sort helpers are public and
 * static, so other code can use them too. With AutoUpdate, the action stays registered per root
 * stage controller. Global entity create and destroy events then rebuild the list of every
 * registered action, until that root raises OnStopEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
public class TutorialActionSetTarget : TutorialAction
{
	/// <summary>
	/// Says how each Data value is read: as an entity database index, as an entity ID, or as an
	/// EntityCategory value.
	/// </summary>
	public enum SortType : byte
	{
		ByEntity = 0,
		ByID = 1,
		ByCategory = 2,
	}

	/// <summary>
	/// The order applied after collection; NoChanged keeps lookup order, Reversed flips it, and
	/// left/right order by screen position.
	/// </summary>
	public enum OrderType : byte
	{
		NoChanged = 0,
		LeftToRight = 1,
		RightToLeft = 2,
		Random = 3,
		Reversed = 4,
	}

	public new const string Name = "Targets/EntitySelect";

	public new const string Description = "Выбирает сущность/сущности на карте по определённому условию. Найденные сущности используются в других функциях.";

	public SortType Type;

	/// <summary>
	/// Each value is looked up separately and the results are appended in Data order.
	/// </summary>
	public ushort[] Data = new ushort[1];

	public OrderType Order = OrderType.Reversed;

	[Tooltip("Автоматически обновлять список целей при изменении их числа на карте")]
	public bool AutoUpdate;

	public bool DropUnfinished = true;

	/// <summary>
	/// Keyed by root controller, so each root has at most one auto-updating action; shared by all
	/// instances through the static event handlers.
	/// </summary>
	private static readonly Dictionary<ITutorialStageController, TutorialActionSetTarget> Listeners;

	static TutorialActionSetTarget()
	{
		// Runs once per type, so the entity events stay subscribed for the whole run and just do
		// nothing while Listeners is empty.
		Listeners = new Dictionary<ITutorialStageController, TutorialActionSetTarget>(32);
		Mimenia.SDK.Entities.EntityBase.OnEntityCreate += OnCreate;
		Mimenia.SDK.Entities.EntityBase.OnEntityDestroy += OnDestroy;
	}

	protected override string Autoname()
	{
		// The label describes only the first Data value; for example ByID with Data {12} adds ":
		// 12".
		if (Data.Length == 0)
		{
			return base.Autoname();
		}
		switch (Type)
		{
		case SortType.ByID:
			return base.Autoname() + ": " + Data[0];
		case SortType.ByEntity:
			return base.Autoname() + ": " + EntityDatabase.instance[Data[0]];
		case SortType.ByCategory:
			return base.Autoname() + ": " + (EntityCategory)Data[0];
		default:
			return base.Autoname();
		}
	}

	protected override void Begin()
	{
		// Each entity in the rebuilt list gets a view created and colliders requested, and camera
		// restrictions are refreshed afterwards.
		GetTargets(Owner.Targets, Type, Order, Data);
		if (DropUnfinished)
		{
			FilterTargets(Owner.Targets, RemoveBuilders);
		}
		foreach (Mimenia.SDK.Entities.EntityBase target in Owner.Targets)
		{
			target.ViewObjectCreate();
			ComponentMapObjectData data = target.GetData<ComponentMapObjectData>();
			if (data != null)
			{
				data.mapObject.RequestColliders();
			}
		}
		GameCamera.UpdateRestrictions();
		Complete();
		// Turning AutoUpdate off unregisters any earlier listener for this root. Turning it on
		// registers this action and removes it again when the root stops.
		if (!AutoUpdate)
		{
			Root.OnStopEvent -= OnStop;
			Listeners.Remove(Root);
		}
		else
		{
			Root.OnStopEvent += OnStop;
			Listeners.Replace(Root, this);
		}
	}

	private static bool RemoveBuilders(Mimenia.SDK.Entities.EntityBase _entityBase)
	{
		return !(_entityBase is EntityBuilder);
	}

	/// <summary>
	/// Removes the entries for which the filter returns false, walking backwards so removals don't
	/// shift unvisited indices.
	/// </summary>
	public static void FilterTargets(List<Mimenia.SDK.Entities.EntityBase> _list, Func<Mimenia.SDK.Entities.EntityBase, bool> _filter)
	{
		for (int i = _list.Count - 1; i >= 0; i--)
		{
			if (!_filter(_list[i]))
			{
				_list.RemoveAt(i);
			}
		}
	}

	private static void OnDestroy(Mimenia.SDK.Entities.EntityBase _entityBase, bool _isClearing)
	{
		UpdateTargets();
	}

	private static void OnCreate(Mimenia.SDK.Entities.EntityBase _entityBase)
	{
		UpdateTargets();
	}

	private static void OnStop(ITutorialStageController _tutorialStageController)
	{
		Listeners.Remove(_tutorialStageController);
		_tutorialStageController.OnStopEvent -= OnStop;
	}

	/// <summary>
	/// Only rebuilds the lists; views, colliders and camera restrictions are not refreshed here,
	/// unlike in Begin.
	/// </summary>
	private static void UpdateTargets()
	{
		foreach (TutorialActionSetTarget listener in Listeners.Values)
		{
			GetTargets(listener.Owner.Targets, listener.Type, listener.Order, listener.Data);
			if (listener.DropUnfinished)
			{
				FilterTargets(listener.Owner.Targets, RemoveBuilders);
			}
		}
	}

	public static void GetTargets(List<Mimenia.SDK.Entities.EntityBase> _list, SortType Type, params ushort[] Data)
	{
		// The list is cleared first, so the caller's earlier contents are lost. Ranges returned by
		// lookups are appended, so a repeated Data value adds its entities again.
		_list.Clear();
		foreach (ushort id in Data)
		{
			switch (Type)
			{
			case SortType.ByID:
			{
				Mimenia.SDK.Entities.EntityBase entityByID = Player.Current.Entities.GetEntityByID(id);
				// Missing IDs are skipped silently.
				if (entityByID)
				{
					_list.Add(entityByID);
				}
				break;
			}
			case SortType.ByEntity:
			{
				List<Mimenia.SDK.Entities.EntityBase> entities = Player.Current.Entities.GetEntities(EntityDatabase.instance[id]);
				if (entities != null)
				{
					_list.AddRange(entities);
				}
				break;
			}
			case SortType.ByCategory:
			{
				List<Mimenia.SDK.Entities.EntityBase> entities = Player.Current.Entities.GetEntities((EntityCategory)id);
				if (entities != null)
				{
					_list.AddRange(entities);
				}
				break;
			}
			}
		}
	}

	public static void GetTargets(List<Mimenia.SDK.Entities.EntityBase> _list, SortType Type, OrderType _order, params ushort[] Data)
	{
		GetTargets(_list, Type, Data);
		SortTargets(_list, _order);
	}

	/// <summary>
	/// Reversed copies the list and re-adds it backwards: [A, B, C] becomes [C, B, A].
	/// </summary>
	public static void SortTargets(List<Mimenia.SDK.Entities.EntityBase> _list, OrderType _order)
	{
		if (_order == OrderType.NoChanged)
		{
			return;
		}
		switch (_order)
		{
		case OrderType.Random:
			_list.Shuffle();
			break;
		case OrderType.Reversed:
		{
			List<Mimenia.SDK.Entities.EntityBase> copy = new List<Mimenia.SDK.Entities.EntityBase>(_list);
			_list.Clear();
			for (int i = copy.Count - 1; i >= 0; i--)
			{
				_list.Add(copy[i]);
			}
			break;
		}
		case OrderType.LeftToRight:
			_list.Sort(SortL2R);
			break;
		case OrderType.RightToLeft:
			// Swapping the arguments reverses the left-to-right comparison.
			_list.Sort((Mimenia.SDK.Entities.EntityBase e1, Mimenia.SDK.Entities.EntityBase e2) => SortL2R(e2, e1));
			break;
		}
	}

	/// <summary>
	/// Compares entities by their projection onto the camera's right vector. If e1 projects to 2
	/// and e2 to 5, delta is -3 and Sign gives -1, so e1 comes first.
	/// </summary>
	private static int SortL2R(Mimenia.SDK.Entities.EntityBase _e1, Mimenia.SDK.Entities.EntityBase _e2)
	{
		Vector3 right = GameCamera.instance.camera.transform.right;
		float delta = Vector3.Dot(right, _e1.ViewObjectPosition) - Vector3.Dot(right, _e2.ViewObjectPosition);
		return Math.Sign(delta);
	}
}
