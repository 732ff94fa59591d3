/*
 * Defines an entity that holds a list of component data objects, an optional scene view
 * (EntityView) and a state chosen by component priority. Create builds the concrete type from
 * EntityData, makes one data object per component sorted by ascending priority, registers with a
 * controller, calls Init and hands the entity to the controller through RegisterStart. The
 * position is kept as a local-space field while there is no view and is mirrored to the view's
 * transform when one exists. ViewObjectCreate and ViewObjectDestroy bracket the view's lifetime,
 * notifying components and subclasses in a fixed order, and Serialize and Deserialize store id,
 * position, state and per-component data as JSON.
 */
namespace Mimenia.SDK.Entities
{
	using System;
	using System.Collections.Generic;
	using JetBrains.Annotations;
	using Prime31;
	using UnityEngine;

	/// <summary>
	/// Entity base class, is called by components, such as MapObject and JobQueue
	/// </summary>
	public abstract class EntityBase : ScriptableObject, ISerializable<JsonObject>
	{
		public ushort ID;
		/// <summary>
		/// Hides ScriptableObject.name: the getter returns "&lt;data name&gt; - &lt;ID&gt;", while
		/// the setter writes Unity's own name.
		/// </summary>
		public new string name { get { return ToString(); } set { base.name = value; } }
		public override string ToString() { return EntityData.name + " - " + ID; }
		public bool IsDefault { get { return EntityID.GetDefault(ID); } }
		public ushort IDLocal { get { return EntityID.GetID(ID); } }

		public bool IsTemporary { get; protected set; }

		/// <summary>
		/// The view object
		/// Created via ViewObjectCreate
		/// </summary>
		[CanBeNull]
		public EntityView ViewObject { get; protected set; }
		[CanBeNull]
		public GameObject ViewGameObject { get { return ViewObject != null ? ViewObject.gameObject : null; } }

		/// <summary>
		/// Reads from the view when it exists and otherwise from the cached field; the setter
		/// always updates the field so a view created later starts there.
		/// </summary>
		public Vector3 ViewObjectPosition {
			get {
				if (ViewObject != null)
				{
					return ViewObject.Transform.localPosition;
				}

				return viewObjectPosition;
			}
			set {
				viewObjectPosition = value;
				if (ViewObject != null)
				{
					ViewObject.Transform.localPosition = value;
				}
			}
		}
		public Vector3 ViewObjectWorldPosition {
			get {
				if (ViewObject != null)
				{
					return ViewObject.Transform.position;
				}
				return viewObjectPosition;
			}
			// With no view the setter does nothing, since the cached field is in local space and
			// there is no transform to convert a world value.
			set {
				if (ViewObject != null)
				{
					ViewObject.Transform.position = value;
					viewObjectPosition = ViewObject.Transform.localPosition;
				}
			}
		}
		public Transform ViewObjectTransform { get { return ViewObject != null ? ViewObject.Transform : null; } }
		public Transform BubbleNode { get { return ViewObject != null ? ViewObject.BubbleNode : null; } }
		public Player Player { get { return Controller.Player; } }

		/// <summary>
		/// Every entity CAN have a parent, which is NOT MapObject, but any regular ViewObject
		/// Any position will be in local space of the parent's view object.
		/// Or Entities controller, if there is no parent
		/// </summary>
		public EntityBase Parent
		{
			get
			{
				return parent;
			}
			set
			{
				// An existing view is re-parented at once; otherwise the parent takes effect when
				// the view is created.
				parent = value;
				ViewObjectUpdateParent();
			}
		}

		public JsonObject JSONData { get; set; }

		public EntitiesController.EntityDefault Defaults { get; set; }

		public event Action<bool> OnThisEntityDestroy;
		public static event Action<EntityBase> OnEntityCreate;
		public static event Action<EntityBase, bool> OnEntityDestroy;

		public event Action<EntityView, bool> OnThisEntityVisibility;
		public static event Action<EntityView, bool> OnEntityVisibility;

		public byte Level { get{ return m_level; } set { m_level = value; } }
		public virtual EntityData EntityData { get { return _mEntityData; } }
		public EntityData EntityDataActual { get { return _mEntityData; } }
		public EntityState CurrentEntityState { get { return m_currentEntityState; } set { StateChange(value); } }

		protected EntityType entityType;

		byte m_level;

		EntityData _mEntityData;
		EntityState m_currentEntityState;

		/// <summary>
		/// Priority of the component whose state is in force; int.MinValue means that none is, so
		/// any sender may trigger a re-check.
		/// </summary>
		int currentPriority = int.MinValue;

		List<ScriptableObject> components;
		List<iComponentData> componentData;

		Vector3 viewObjectPosition;
		public EntitiesController Controller;
		EntityBase parent;

		/// <summary>
		/// State change event.
		/// </summary>
		public void StateChange(EntityState _newState)
		{
			///вызов события для компонента, который конвертирует состояние
			_newState = OnStateChanged(_newState);
			foreach (var dataComponent in componentData)
			{
				dataComponent.OnStateChanged((byte)_newState);
			}

			m_currentEntityState = _newState;

			OnAfterStateChanged(_newState);
		}

		/// <summary>
		/// One slot per componentData entry at the same index, so the slots run from lowest to
		/// highest priority.
		/// </summary>
		EntityState[] priorityList;

		///так же вызывается и из дата класса, который выставляет состояние и приоритет
		public void StateChange(iComponentData _sender, EntityState _newState)
		{
			// The sender must be in componentData, because IndexOf returns -1 for an unknown
			// sender and indexing with it throws.
			var existIndex = componentData.IndexOf(_sender);
			priorityList[existIndex] = _newState;

			// A lower-priority sender only records its state, which takes effect once higher ones
			// reset. With priorities 1 and 5: 5 sets PRODUCE; 1 sets IDLE, which is stored only; 5
			// resets, 5 >= 5 triggers the scan, and IDLE wins with priority 1.
			if (_sender.GetPriority() >= currentPriority)
			{
				CheckStates();
			}
		}
		public void StateReset(iComponentData _sender)
		{
			StateChange(_sender, EntityState.NONE);
		}

		void CheckStates()
		{
			// Scans from the highest priority down, and the first slot that is not NONE decides.
			for (int i = priorityList.Length - 1; i >= 0; i--)
			{
				if (priorityList[i] != EntityState.NONE)
				{
					currentPriority = componentData[i].GetPriority();
					CurrentEntityState = priorityList[i];
					return;
				}
			}

			CurrentEntityState = EntityState.NONE;
			currentPriority = int.MinValue;
		}

		protected virtual EntityState OnStateChanged(EntityState _newState) { return _newState; }
		protected virtual void OnAfterStateChanged(EntityState _newState) { }
		protected virtual void OnLevelChanged(EntityLevelData _levelData) { }

		/// <summary>
		/// When the entity is being created via proper system, not Unity's Create
		/// </summary>
		protected virtual void Init() { }

		/// <summary>
		/// Called after Init. Useful for specific actions which use ScrObj's methods
		/// </summary>
		public virtual void Start() { }

		/// <summary>
		/// Create the specified _data, _position, _id and _controller.
		/// </summary>
		/// <param name="_data">Data.</param>
		/// <param name="_position">Position.</param>
		/// <param name="_id">Identifier.</param>
		/// <param name="_controller">Controller.</param>
		public static EntityBase Create(EntityData _data, Vector3 _position, ushort? _id = null, EntitiesController _controller = null)
		{
			if (_data == null) return default(EntityBase);

			// GetBehaviour on the data picks the concrete subclass to instantiate.
			var result = (EntityBase)CreateInstance(_data.GetBehaviour());

			result._mEntityData = _data;
			result.ID = _id ?? 0;

			if (_controller == null)
			{
				_controller = Player.Current.Entities;
			}
			// MultiplyVector applies only the controller transform's rotation and scale, not its
			// translation.
			_position = _controller.Transform.worldToLocalMatrix.MultiplyVector(_position);
			result.ViewObjectPosition = _position;


			var list = _data.ComponentList();
			result.components = list;
			result.componentData = new List<iComponentData>(list.Count);
			foreach (iComponent comp in list)
			{
				result.componentData.Add(comp.MakeData(result));
			}
			result.componentData.Sort((_d1, _d2) => _d1.GetPriority() - _d2.GetPriority());

			// Every slot starts as NONE, so no component claims a state until it calls
			// StateChange.
			result.priorityList = new EntityState[result.componentData.Count];
			for (int i = 0; i < result.priorityList.Length; i++)
			{
				result.priorityList[i] = EntityState.NONE;
			}

			// The controller is set and the entity registered before Init, so Init overrides can
			// already use the controller and component data.
			result.Controller = _controller;
			_controller.AddEntity(result);
			result.Init();

			result.Controller.RegisterStart(result);

			if (OnEntityCreate != null) OnEntityCreate(result);

			return result;
		}

		/// <summary>
		/// Create specified _data and specified _controller.
		/// Pass _controller because it is hard to set player's controller as a default parameter.
		/// </summary>
		/// <param name="_data"></param>
		/// <param name="_controller"></param>
		public static EntityBase Create(JsonObject _data, [NotNull] EntitiesController _controller)
		{
			// An entity already present under eId is reused and moved; a missing x or z keeps its
			// coordinate, or 0 for a new entity, and y is never read from JSON.
			ushort id = JSONHelper.Get(_data, "eId", (ushort)0);
			var entity = _controller.GetEntityByID(id);
			var pos = entity == null ? Vector3.zero : entity.ViewObjectPosition;
			var posX =	JSONHelper.Get(	_data,	"x",	pos.x );
			var posZ =	JSONHelper.Get(	_data,	"z",	pos.z );
			var position = new	Vector3( 	posX,	pos.y,	posZ);

			if (entity == null)
			{
				// A new entity needs sId to resolve in EntityDatabase; otherwise null is returned
				// and nothing is created.
				int sId = JSONHelper.Get( _data, "sId", -1 );
				var entityData = EntityDatabase.instance[sId];
				if (entityData == null)
				{
					return null;
				}

				entity = Create(entityData, position, id, _controller);
			}
			else
			{
				entity.ViewObjectPosition = position;
			}

			entity.JSONData = _data;
			entity.Deserialize(_data);

			return entity;
		}

		/// <summary>
		/// Destroys the Entity + corresponding View
		/// </summary>
		public virtual void Destroy(bool _isClearing = false, bool _removeViewObject = true)
		{
			// Unity's overloaded equality makes this true for an already destroyed object.
			if (this == null)
			{
				Debug.LogError("Trying to destroy already destroyed object");
				return;
			}

			//перед удалением position сохраняет для будущей ViewObject
			Extensions.Execute(OnThisEntityDestroy, _isClearing);
			Extensions.Execute(OnEntityDestroy, this, _isClearing);
			// The view is either destroyed, or kept and detached: components and the subclass get
			// OnViewDisable and the view's Entity link is cleared, but no visibility events are
			// raised.
			if (_removeViewObject)
			{
				ViewObjectDestroy();
			}
			else if (ViewObject != null)
			{
				foreach (var comp in componentData)
				{
					comp.OnViewDisable();
				}

				OnViewDisable();

				ViewObject.Entity = null;
			}

			// Order: leave the controller, destroy each component data object, then destroy this
			// ScriptableObject.
			Controller.RemoveEntity(this, _isClearing);

			foreach (var comp in componentData)
			{
				comp.Destroy();
			}

			DestroyObject(this);
		}

		public virtual void BeforeSerialize() { }

		public virtual JsonObject Serialize()
		{
			var pos = ViewObjectPosition;

			// Only eId is always written; sId is omitted for default ids, x and z when the
			// position equals the default, st for NONE, and cm when no component returns data.
			var result = new JsonObject{
				{"eId",		ID}
			};

			if (!IsDefault)
			{
				result["sId"] = EntityData.id;
			}

			if (Defaults == null || pos != Defaults.Position)
			{
				result["x"] = pos.x;
				result["z"] = pos.z;
			}

			if (CurrentEntityState != EntityState.NONE)
			{
				result["st"] = (byte)CurrentEntityState;
			}

			JsonObject jsonComponents = null;
			foreach (var comp in componentData)
			{
				var data = comp.Serialize();
				if (data == null) continue;
				if (jsonComponents == null)
				{
					jsonComponents = new JsonObject();
				}
				// Component data is keyed by NameShort, which Deserialize uses to match entries
				// back.
				jsonComponents[comp.NameShort()] = data;
			}
			if (jsonComponents != null)
			{
				result["cm"] = jsonComponents;
			}
			JSONData = result;
			return result;
		}

		public virtual void Deserialize(JsonObject _data)
		{
			JsonObject jsonComponents = JSONHelper.Get<JsonObject>(_data, "cm", null);
			if (jsonComponents != null)
			{
				foreach (var pair in jsonComponents)
				{
					// Keys with no matching component are skipped.
					var comp = componentData.Find(_t => _t.NameShort() == pair.Key);
					if (comp != null)
					{
						comp.Deserialize((JsonObject)pair.Value);
					}
				}
			}

			// A missing "st" reads as 0; assigning the property runs the full StateChange path
			// without touching the component priority slots.
			CurrentEntityState = (EntityState)JSONHelper.Get(_data, "st", (byte)0);
		}

		public virtual void AfterDeserialize(JsonObject _data) { }

		public EntityView ViewObjectCreate(Vector3 _position)
		{
			ViewObjectPosition = _position;
			return ViewObjectCreate();
		}
		public EntityView ViewObjectCreate()
		{
			return ViewObjectCreate(EntityData);
		}

		protected bool IsInitializing { get; private set; }

		public EntityView ViewObjectCreate(EntityData _entity)
		{
			// Repeated calls return the existing view instead of making a second one.
			if (ViewObject != null) return ViewObject;

			if (_entity == null)
			{
				Debug.LogError("EntityData is null! Cannot create object");
				return null;
			}

			IsInitializing = true;
			var viewObject = ViewObjectInstantiate(_entity);
			if (viewObject == null)
			{
				IsInitializing = false;
				return null;
			}

			viewObject.name = _entity.name;
			var ev = viewObject.GetComponent<EntityView>();
			if (ev == null) ev = viewObject.AddComponent<EntityView>();

			// Set before parenting; SetParent with worldPositionStays false keeps this value in
			// the new parent's space.
			ev.transform.localPosition = ViewObjectPosition;

			ev.Entity = this;
			ViewObject = ev;

			// Activation must come before ViewObjectUpdateParent, because EntityView.Transform is
			// assigned only in Awake.
			viewObject.SetActive(true);
			ViewObjectUpdateParent();

			// Order: components, then the subclass OnViewEnable, then view interfaces, then a
			// state reassignment so OnStateChanged can finally act on the view.
			foreach (var comp in componentData)
			{
				comp.OnViewEnable(ViewObject);
			}

			OnViewEnable();

			foreach (var viewInterface in ev.ViewInterfaces)
			{
				viewInterface.Init(this, _entity);
			}

			CurrentEntityState = CurrentEntityState;

			// A callback above may have destroyed the view; then null is returned and no
			// visibility events are raised.
			if (ViewObject == null)
			{
				Debug.LogError("View Object " + name + " got deleted during initialization event.");
				return null;
			}

			Extensions.Execute(OnThisEntityVisibility, ViewObject, true);
			Extensions.Execute(OnEntityVisibility, ViewObject, true);

			IsInitializing = false;
			return ViewObject;
		}

		void ViewObjectUpdateParent()
		{
			if (ViewObject == null) return;

			// A parent's view is created on demand, and this view goes under its ChildNode;
			// without a parent it goes under the controller.
			ViewObject.Transform.SetParent(parent == null ? Controller.Transform : parent.ViewObjectCreate().ChildNode, false);
		}


		protected virtual GameObject ViewObjectInstantiate(EntityData _entity)
		{
			// The prefab is inactive while copied, so the copy stays inactive and runs Awake only
			// at the SetActive call; the prefab is reactivated afterwards.
			_entity.prefab.SetActive(false);
			var viewObject = Instantiate(_entity.prefab);
			_entity.prefab.SetActive(true);
			return viewObject;
		}
		protected virtual void OnViewEnable() {	}

		public void ViewObjectDestroy()
		{
			if (ViewObject == null) return;

			//reposition to remove worldspace drift
			ViewObjectPosition = ViewObject.Transform.localPosition;

			// Visibility events are raised while the view still exists, before components are told
			// and it is destroyed.
			Extensions.Execute(OnThisEntityVisibility, ViewObject, false);
			Extensions.Execute(OnEntityVisibility, ViewObject, false);

			foreach (var comp in componentData)
			{
				comp.OnViewDisable();
			}

			OnViewDisable();

			ViewObjectDestructor();
			ViewObject = null;
		}
		protected virtual void ViewObjectDestructor() { UnityEngine.Object.Destroy(ViewObject.gameObject); }
		protected virtual void OnViewDisable() { }

		public List<iComponentData> GetData() { return componentData; }
		protected TComp GetComponent<TComp>() where TComp : ScriptableObject, iComponent
		{
			// The cast of a failed Find yields null when no component matches.
			return (TComp)components.Find(_t => _t is TComp);
		}
		public TData GetData<TData>() where TData : class, iComponentData
		{
			return (TData)componentData.Find(_t => _t is TData);
		}
		public iComponentData GetData(Type _type)
		{
			return componentData.Find(_type.IsInstanceOfType);
		}
		public TSettings GetSettings<TSettings>() where TSettings : class, iComponentSettings
		{
			// Matches by the type of each data object's settings rather than by the data type.
			var compData = componentData.Find(_t => _t.GetSettings is TSettings);
			return (TSettings)(compData != null ? compData.GetSettings : null);
		}
		public EntityBase GetNextByCategory(bool _sameJob, int _jobId)
		{
			// Returns the first other entity in the same category; with _sameJob it also needs a
			// current job with ID _jobId, and every candidate must then have
			// ComponentJobQueueData.
			return Controller.GetEntities(EntityData.Category).Find(_e => _e != this && (!_sameJob || _e.GetData<ComponentJobQueueData>().GetCurrentJob() != null && _e.GetData<ComponentJobQueueData>().GetCurrentJob().ID == _jobId));
		}
	}
}
