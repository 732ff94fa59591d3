/*
 * TheRoad is the single road editor. EntityRoadBuilder creates it when it is missing, gives it the
 * saved road data under "rd" and writes that data back on save. Edit mode opens the edit window
 * and listens for map clicks, which either select an existing road part or build toward the
 * clicked cell. New points stay unconfirmed until Confirm pays PricePerPoint for each one, and
 * Cancel reverts them.
 */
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

		/// <summary>
		/// A grid point already on the road is ignored. Otherwise the point is added and becomes
		/// current, and if it is unconfirmed it counts toward the price.
		/// </summary>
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
			// another window can close the editor too
			UIRoadEditInterface.Instance.OnThisClosed += EditModeOff;
		}

		/// <summary>
		/// Removing the closed handler first keeps Close from calling back into this method through
		/// it.
		/// </summary>
		protected override void EditModeOff()
		{
			GameCamera.OnClick -= OnMapClick;
			UIRoadEditInterface.Instance.OnThisClosed -= EditModeOff;
			UIRoadEditInterface.Instance.Close();
		}

		void OnMapClick(Transform _clicked)
		{
			// The cell comes from the camera's navigation coordinate, snapped down to its corner.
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
			// Example: 7 unconfirmed points at a price of 1 cost 7 basic currency. No fail
			// callback is given, so a failed payment leaves edit mode open.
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

		protected override void CheckCross(RoadPoint roadPoint) { }

		protected override void RefreshFlags()
		{
			// Nothing is refreshed outside edit mode; the flags reset only when there is a current
			// point.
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
			// Clears tags and points along the whole line through CurrentPoint and rebuilds once
			// at the end; the coroutine finishes within its first step.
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
			// A null save gives an empty road.
			Deserialize(_data ?? new JsonObject(), "p");
			ReBuild();
		}
	}

	public class Path : MonoBehaviour
	{
		public static Path Instance;

		public Button DeleteButton;
	}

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
			// The new road's Awake sets TheRoad.Instance during Instantiate, and the next line
			// relies on that.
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
