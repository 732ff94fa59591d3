using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Prime31;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.Road
{
	/// <summary>
	/// The map's road. Edit mode (the road edit window open): a map click on the road selects a straight part, elsewhere it builds
	/// a road from the nearest cell to there; dragged flags add cells; Confirm pays "PricePerPoint" coins per new cell, Cancel drops them.
	/// DeleteButton removes the selected straight part.
	/// </summary>
	public class TheRoad : RoadBase
	{
		public static TheRoad Instance;

		public Button DeleteButton;
		public int PricePerPoint = 1;

		void Awake()
		{
			Instance = this;
			DeleteButton.onClick.AddListener(() => StartCoroutine(Delete()));
		}

		void OnDestroy()
		{
			if (Instance == this) Instance = null;
		}

		public void AddPoint(RoadPoint _point, bool _confirmed)
		{
			if (HavePoint(_point.Point)) return;
			AddPoint(_point);
			CheckCross(_point);
			if (!_confirmed) UnconfirmedPoints.Add(_point);
			CurrentPoint = _point;
			ReBuild();
			RefreshFlags();
		}

		/// <summary>
		/// Opens the road editor (a tap on the road builder).
		/// </summary>
		public void Edit()
		{
			if (!EditMode) EditModeOn();
		}

		protected override void EditModeOn()
		{
			GUIManager.Instanse.GetWindow<UIRoadEditInterface>().Open();
			UIRoadEditInterface.Instance.Init(Confirm, Cancel);
			RefreshFlags();
			GameCamera.OnClick += OnMapClick;
		}

		protected override void EditModeOff()
		{
			GameCamera.OnClick -= OnMapClick;
			UIRoadEditInterface.Instance.Close();
		}

		/// <summary>
		/// A click on the road selects its straight part; elsewhere it builds a road to there.
		/// </summary>
		void OnMapClick(Transform _clicked)
		{
			var point = new RoadPoint(GameCamera.instance.ScreenPointToNavCoord(), this);
			if (HavePoint(point.Point))
			{
				SelectRoadPart();
				return;
			}
			CurrentPoint = point;
			StartCoroutine(AutomaticBuild());
		}

		void Confirm()
		{
			Payment.Pay(new Item(ItemDatabase.instance.basicCurrencyId, GetPrice()), StatisticTag.UseOnTap, () =>
			{
				ConfirmChanges();
				EditModeOff();
			}, null, gameObject);
		}

		void Cancel()
		{
			CancelChanges();
			ReBuild();
			EditModeOff();
		}

		protected override int GetPrice() { return UnconfirmedPoints.Count * PricePerPoint; }

		/// <summary>
		/// No railway crosses this map's road.
		/// </summary>
		protected override void CheckCross(RoadPoint roadPoint) { }

		/// <summary>
		/// The price of the changes and the edit flags follow the current point.
		/// </summary>
		protected override void RefreshFlags()
		{
			if (!EditMode) return;
			UIRoadEditInterface.Instance.UpdateText(GetPrice());
			if (CurrentPoint == null) return;
			foreach (var flag in GetComponentsInChildren<RoadFlagBase>()) flag.MoveToDefault();
		}

		public override void SetTags(RoadPoint roadPoint)
		{
			foreach (var node in roadPoint.GetPointNodes()) node.Tag = 1U;
		}

		public override IEnumerator Delete()
		{
			foreach (var point in GetLine(CurrentPoint))
			{
				DeleteTags(point);
				RemovePoint(point);
			}
			ReBuild();
			yield break;
		}

		public JsonObject Save() { return Serialize(new List<RoadPoint>(Points.Values).ToArray(), "p"); }

		public void Load(JsonObject _data)
		{
			Deserialize(_data ?? new JsonObject(), "p");
			ReBuild();
		}
	}

	/// <summary>
	/// The pedestrian paths layer (not on this map: nothing creates it, RoadHighlight checks it for null).
	/// </summary>
	public class Path : MonoBehaviour
	{
		public static Path Instance;

		public Button DeleteButton;
	}

	/// <summary>
	/// The entity that owns the road: it brings the road ("World/Road" prefab) into the scene, opens the road editor on a tap,
	/// and keeps the road's cells in its save ("rd").
	/// </summary>
	public class EntityRoadBuilder : EntityBase
	{
		protected override void Init()
		{
			base.Init();
			GetData<ComponentMapObjectData>().OnSelectSecond += _open => TheRoad.Instance.Edit();
		}

		public override void Start()
		{
			base.Start();
			if (TheRoad.Instance == null) Instantiate(Resources.Load<GameObject>("World/Road"));
			TheRoad.Instance.RoadBuilder = this;
			TheRoad.Instance.Load(JSONData != null ? JSONHelper.Get<JsonObject>(JSONData, "rd", null) : null);
		}

		public override JsonObject Serialize()
		{
			var result = base.Serialize();
			if (TheRoad.Instance != null) result["rd"] = TheRoad.Instance.Save();
			return result;
		}
	}
}
