using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Pathfinding;
using Prime31;
using UnityEngine;

namespace Mimenia.SDK.Road
{
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	public abstract class RoadBase : MonoBehaviour
	{
		protected const string DeleteRoadTag = "delete_road";
		private Mesh _mesh;
		public float CellWidth;
		public float CellHeight;
		public RoadPoint[] InitPoints;
		[SerializeField]
		public RoadPointSettings[] Settings;
		public Dictionary<string, RoadPoint> Points = new Dictionary<string, RoadPoint>();
		[HideInInspector]
		public List<RoadPoint> UnconfirmedPoints = new List<RoadPoint>();
		public RoadPoint CurrentPoint { get; set; }

		public bool EditMode
		{
			get { return UIRoadEditInterface.Instance != null && UIRoadEditInterface.Instance.isActiveAndEnabled; }
		}

		public EntityRoadBuilder RoadBuilder { get; set; }

		public abstract IEnumerator Delete();

		protected abstract int GetPrice();

		protected abstract void CheckCross(RoadPoint roadPoint);

		protected abstract void RefreshFlags();

		protected abstract void EditModeOn();

		protected abstract void EditModeOff();

		public virtual void Init(RoadPoint[] pPoints)
		{
			Points.Clear();
			if (pPoints != null && pPoints.Length > 0)
			{
				foreach (RoadPoint point in pPoints)
				{
					point.Road = this;
					AddPoint(point);
				}
			}
		}

		public virtual void Init(Vector2[] pPoints)
		{
			Points.Clear();
			if (pPoints != null && pPoints.Length > 0)
			{
				foreach (Vector2 arg in pPoints)
				{
					RoadPoint p = new RoadPoint(arg, this);
					AddPoint(p);
				}
			}
		}

		public void AddPoint(RoadPoint pPoint)
		{
			if (pPoint != null)
			{
				Points[PointAddress(pPoint.Point)] = pPoint;
			}
		}

		protected void RemovePoint(RoadPoint pPoint)
		{
			if (pPoint != null)
			{
				Points.Remove(PointAddress(pPoint.Point));
			}
		}

		public List<RoadPoint> GetLine(RoadPoint roadPoint)
		{
			List<RoadPoint> list = new List<RoadPoint>();
			if (roadPoint == null || roadPoint.NotDeleted)
			{
				return list;
			}
			list.Add(roadPoint);
			RoadPoint item;
			if (HavePoint(roadPoint.Point + Vector2.left*CellWidth) || HavePoint(roadPoint.Point + Vector2.right*CellWidth))
			{
				for (item = new RoadPoint(roadPoint.Point + Vector2.left*CellWidth, this);
					HavePoint(item.Point) &&
					!Points[PointAddress(item.Point)].NotDeleted &&
					!HavePoint(item.Point + Vector2.up*CellHeight) &&
					!HavePoint(item.Point + Vector2.down*CellHeight);
					item = new RoadPoint(item.Point + Vector2.left*CellWidth, this))
				{
					list.Add(item);
				}
				for (item = new RoadPoint(roadPoint.Point + Vector2.right*CellWidth, this);
					HavePoint(item.Point) &&
					!Points[PointAddress(item.Point)].NotDeleted &&
					!HavePoint(item.Point + Vector2.up*CellHeight) &&
					!HavePoint(item.Point + Vector2.down*CellHeight);
					item = new RoadPoint(item.Point + Vector2.right*CellWidth, this))
				{
					list.Add(item);
				}
			}
			else
			{
				for (item = new RoadPoint(roadPoint.Point + Vector2.up*CellHeight, this);
					HavePoint(item.Point) &&
					!Points[PointAddress(item.Point)].NotDeleted &&
					!HavePoint(item.Point + Vector2.right*CellWidth) &&
					!HavePoint(item.Point + Vector2.left*CellWidth);
					item = new RoadPoint(item.Point + Vector2.up*CellHeight, this))
				{
					list.Add(item);
				}
				for (item = new RoadPoint(roadPoint.Point + Vector2.down*CellHeight, this);
					HavePoint(item.Point) &&
					!Points[PointAddress(item.Point)].NotDeleted &&
					!HavePoint(item.Point + Vector2.right*CellWidth) &&
					!HavePoint(item.Point + Vector2.left*CellWidth);
					item = new RoadPoint(item.Point + Vector2.down*CellHeight, this))
				{
					list.Add(item);
				}
			}
			return list;
		}

		protected void SelectRoadPart()
		{
			Vector3 vector = GameCamera.instance.ScreenPointToNavCoord();
			RoadPoint roadPoint = GetRoadPoint(vector);
			CurrentPoint = roadPoint;
			if (roadPoint != null)
			{
				RoadPoint[] array = GetLine(roadPoint).ToArray();
				if (array.Length > 0)
				{
					RoadHighlight.instance.HighlightLine(array);
				}
			}
		}

		protected virtual void DeleteTags(RoadPoint roadPoint)
		{
			List<GraphNode> pointNodes = roadPoint.GetPointNodes();
			foreach (GraphNode graphNode in pointNodes)
			{
				graphNode.Tag = 0U;
			}
		}

		protected virtual IEnumerator AutomaticBuild(List<GraphNode> disabledNodes = null)
		{
			yield return null;
			List<RoadPoint> connectedRoad = GetRoadForPoint();
			if (connectedRoad != null)
			{
				foreach (RoadPoint roadPoint in connectedRoad)
				{
					if (!HavePoint(roadPoint.Point))
					{
						AddPoint(roadPoint);
						CheckCross(roadPoint);
						UnconfirmedPoints.Add(roadPoint);
					}
				}
			}
			ReBuild();
			RefreshFlags();
		}

		protected string PointAddress(Vector2 pPoint)
		{
			return ((int)pPoint.x).ToString() + "_" + ((int)pPoint.y).ToString();
		}

		public bool HavePoint(Vector2 pPoint)
		{
			return Points.ContainsKey(PointAddress(pPoint));
		}

		protected RoadPoint GetRoadPoint(Vector3 worldPoint)
		{
			RoadPoint roadPoint = new RoadPoint(worldPoint, this);
			foreach (RoadPoint roadPoint2 in Points.Values)
			{
				if (roadPoint2.Point == roadPoint.Point)
				{
					return roadPoint2;
				}
			}
			return null;
		}

		protected virtual void ReCalPointTypes()
		{
			foreach (RoadPoint roadPoint in Points.Values)
			{
				if (roadPoint.Type != RoadPointType.CrossRailway)
				{
					roadPoint.Type = RoadPointType.None;
					if (HavePoint(roadPoint.Point + new Vector2(CellWidth, 0f)))
					{
						roadPoint.Type += 1;
					}
					if (HavePoint(roadPoint.Point + new Vector2(-CellWidth, 0f)))
					{
						roadPoint.Type += 2;
					}
					if (HavePoint(roadPoint.Point + new Vector2(0f, -CellHeight)))
					{
						roadPoint.Type += 4;
					}
					if (HavePoint(roadPoint.Point + new Vector2(0f, CellHeight)))
					{
						roadPoint.Type += 8;
					}
				}
			}
		}

		private RoadPointSettings GetPointSetting(RoadPointSettings[] Settings, RoadPoint pPoint)
		{
			foreach (RoadPointSettings roadPointSettings in Settings)
			{
				if (roadPointSettings.Type == pPoint.Type)
				{
					return roadPointSettings;
				}
			}
			return Settings[0];
		}

		protected virtual RoadPoint[] GetSortedByDistancePoints(RoadPoint currentPoint)
		{
			RoadPoint[] array = new RoadPoint[Points.Count];
			Points.Values.CopyTo(array, 0);
			for (int i = 0; i < array.Length - 1; i++)
			{
				for (int j = 0; j < array.Length - i - 1; j++)
				{
					if (Vector2.Distance(array[j].Point, currentPoint.Point) > Vector2.Distance(array[j + 1].Point, currentPoint.Point))
					{
						RoadPoint roadPoint = array[j];
						array[j] = array[j + 1];
						array[j + 1] = roadPoint;
					}
				}
			}
			return array;
		}

		public virtual bool HaveNeiberhoods(RoadPoint roadPoint)
		{
			return HavePoint(roadPoint.Point + new Vector2(CellWidth, 0f)) || HavePoint(roadPoint.Point + new Vector2(-CellWidth, 0f)) || HavePoint(roadPoint.Point + new Vector2(0f, -CellHeight)) || HavePoint(roadPoint.Point + new Vector2(0f, CellHeight));
		}

		protected List<RoadPoint> GetRoadForPoint()
		{
			List<RoadPoint> list = new List<RoadPoint>();
			RoadPoint roadPoint = null;
			if (CurrentPoint == null)
			{
				return list;
			}
			RoadPoint[] sortedByDistancePoints = GetSortedByDistancePoints(CurrentPoint);
			if (sortedByDistancePoints == null)
			{
				return list;
			}
			roadPoint = sortedByDistancePoints.First<RoadPoint>(null);
			list = new RoadSearcher(this, roadPoint).FindPath(CurrentPoint);
			if (roadPoint != null && list.Contains(roadPoint))
			{
				list.Remove(roadPoint);
			}
			if (list != null && list.Count == 0)
			{
				list.Add(CurrentPoint);
			}
			return list;
		}

		public virtual void CancelChanges()
		{
			RoadPoint[] array = new RoadPoint[Points.Count];
			Points.Values.CopyTo(array, 0);
			foreach (RoadPoint roadPoint in UnconfirmedPoints)
			{
				Points.Remove(PointAddress(roadPoint.Point));
			}
			UnconfirmedPoints.Clear();
		}

		public virtual void ConfirmChanges(bool forced = false)
		{
			foreach (RoadPoint point in Points.Values)
			{
				SetTags(point);
			}
			UnconfirmedPoints.Clear();
		}

		public abstract void SetTags(RoadPoint roadPoint);

		public void ReBuild(bool _autoUpdateTypes = true, RoadPointSettings[] settings = null)
		{
			if (settings != null)
			{
				Settings = settings;
			}
			if (_mesh == null)
			{
				MeshFilter component = GetComponent<MeshFilter>();
				component.sharedMesh = new Mesh();
				_mesh = component.sharedMesh;
			}
			_mesh.Clear();
			int count = Points.Count;
			if (_autoUpdateTypes)
			{
				ReCalPointTypes();
			}
			Vector3[] array = new Vector3[count*4];
			int[] array2 = new int[count*6];
			Vector2[] array3 = new Vector2[count*4];
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			foreach (RoadPoint roadPoint in Points.Values)
			{
				RoadPointSettings pointSetting = GetPointSetting(Settings, roadPoint);
				Rect pointRect = roadPoint.GetPointRect();
				array2[num3++] = num + 2;
				array2[num3++] = num + 1;
				array2[num3++] = num;
				array2[num3++] = num;
				array2[num3++] = num + 3;
				array2[num3++] = num + 2;
				array[num++] = new Vector3(pointRect.xMin, 0f, pointRect.yMin);
				array[num++] = new Vector3(pointRect.xMax, 0f, pointRect.yMin);
				array[num++] = new Vector3(pointRect.xMax, 0f, pointRect.yMax);
				array[num++] = new Vector3(pointRect.xMin, 0f, pointRect.yMax);
				Rect uvs = pointSetting.sprite.UVs(Vector2.one*0.5f);
				Vector2 vector = new Vector2(uvs.xMin, uvs.yMin);
				Vector2 vector2 = new Vector2(uvs.xMax, uvs.yMin);
				Vector2 vector3 = new Vector2(uvs.xMax, uvs.yMax);
				Vector2 vector4 = new Vector2(uvs.xMin, uvs.yMax);
				if (pointSetting.rotateRight)
				{
					Vector2 vector5 = vector;
					vector = vector4;
					vector4 = vector3;
					vector3 = vector2;
					vector2 = vector5;
				}
				else if (pointSetting.rotateLeft)
				{
					Vector2 vector5 = vector;
					vector = vector2;
					vector2 = vector3;
					vector3 = vector4;
					vector4 = vector5;
				}
				if (pointSetting.flipX)
				{
					Vector2 vector5 = vector4;
					vector4 = vector3;
					vector3 = vector5;
					vector5 = vector;
					vector = vector2;
					vector2 = vector5;
				}
				if (pointSetting.flipY)
				{
					Vector2 vector5 = vector4;
					vector4 = vector;
					vector = vector5;
					vector5 = vector3;
					vector3 = vector2;
					vector2 = vector5;
				}
				array3[num2++] = vector;
				array3[num2++] = vector2;
				array3[num2++] = vector3;
				array3[num2++] = vector4;
			}
			_mesh.vertices = array;
			_mesh.triangles = array2;
			_mesh.uv = array3;
			_mesh.RecalculateNormals();
			_mesh.RecalculateBounds();
		}

		protected JsonObject Serialize(RoadPoint[] points, string key)
		{
			JsonArray jsonArray = new JsonArray(points.Length);
			int num = 0;
			foreach (RoadPoint roadPoint in points)
			{
				float[] arg = new float[]
				{
					roadPoint.Point.x,
					roadPoint.Point.y
				};
				JsonArray item = new JsonArray
				{
					arg[0],
					arg[1],
					roadPoint.IsCross,
					roadPoint.NotDeleted
				};
				jsonArray.Add(item);
				num++;
			}
			return new JsonObject
			{
				{
					key,
					jsonArray
				}
			};
		}

		protected virtual void Deserialize(JsonObject _data, string key)
		{
			Points.Clear();
			JsonArray jsonArray = _data.Get<JsonArray>(key, null);
			if (jsonArray != null)
			{
				foreach (JsonArray jsonArray2 in jsonArray)
				{
					if (jsonArray2.Count < 3)
					{
						Debug.LogError("Error when deserializting the road. Point doesn't have 3 values: " + jsonArray2.ToString());
					}
					else
					{
						float num = jsonArray2[0].Cast(0f);
						float num2 = jsonArray2[1].Cast(0f);
						RoadPoint roadPoint = new RoadPoint(new Vector2(num, num2), this);
						roadPoint.IsCross = jsonArray2[2].Cast(false);
						if (jsonArray2.Count > 3)
						{
							roadPoint.NotDeleted = jsonArray2[3].Cast(false);
						}
						AddPoint(roadPoint);
					}
				}
				foreach (RoadPoint roadPoint2 in InitPoints)
				{
					if (Points.ContainsKey(PointAddress(roadPoint2.Point)))
					{
						Points[PointAddress(roadPoint2.Point)].Type = roadPoint2.Type;
						Points[PointAddress(roadPoint2.Point)].NotDeleted = roadPoint2.NotDeleted;
					}
				}
			}
			else
			{
				Init(InitPoints);
			}
		}
	}
}
