/*
 * Keeps a road as a set of grid cells keyed by their truncated coordinates and turns that set into
 * a mesh with one quad per cell. Subclasses supply the price, crossing checks, flag refresh, tag
 * writing and deletion through the abstract hooks. Editing runs through CurrentPoint:
 * SelectRoadPart sets it from a click and highlights the straight run. AutomaticBuild then adds
 * the cells that RoadSearcher finds between the nearest existing cell and CurrentPoint, records
 * them in UnconfirmedPoints and rebuilds the mesh. ConfirmChanges then writes tags for every cell,
 * or CancelChanges drops the unconfirmed ones.
 */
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
		/// <summary>
		/// Keyed by PointAddress, so two points that truncate to the same integer pair share one
		/// entry and the later one wins.
		/// </summary>
		public Dictionary<string, RoadPoint> Points = new Dictionary<string, RoadPoint>();
		[HideInInspector]
		public List<RoadPoint> UnconfirmedPoints = new List<RoadPoint>();
		public RoadPoint CurrentPoint { get; set; }

		public bool EditMode
		{
			// True only while the edit UI singleton exists and is both active and enabled.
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
			// Existing cells are discarded, so Init replaces the road rather than extending it.
			Points.Clear();
			if (pPoints != null && pPoints.Length > 0)
			{
				foreach (RoadPoint point in pPoints)
				{
					// Points passed in are stored as they are, so their Road back-reference is
					// pointed at this road first.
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
				foreach (Vector2 gridPoint in pPoints)
				{
					RoadPoint roadPoint = new RoadPoint(gridPoint, this);
					AddPoint(roadPoint);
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
			List<RoadPoint> line = new List<RoadPoint>();
			// A NotDeleted cell yields an empty line, so nothing is highlighted for it.
			if (roadPoint == null || roadPoint.NotDeleted)
			{
				return line;
			}
			line.Add(roadPoint);
			RoadPoint cell;
			// Direction is chosen from the start cell: any horizontal neighbour makes this a
			// horizontal walk, otherwise it walks vertically.
			if (HavePoint(roadPoint.Point + Vector2.left*CellWidth) || HavePoint(roadPoint.Point + Vector2.right*CellWidth))
			{
				// Each walk stops at a missing cell, a NotDeleted cell, or a cell with a neighbour
				// across the walk direction, so the line ends before a junction. The cells added
				// are new RoadPoint objects, not the ones stored in Points.
				for (cell = new RoadPoint(roadPoint.Point + Vector2.left*CellWidth, this);
					HavePoint(cell.Point) &&
					!Points[PointAddress(cell.Point)].NotDeleted &&
					!HavePoint(cell.Point + Vector2.up*CellHeight) &&
					!HavePoint(cell.Point + Vector2.down*CellHeight);
					cell = new RoadPoint(cell.Point + Vector2.left*CellWidth, this))
				{
					line.Add(cell);
				}
				for (cell = new RoadPoint(roadPoint.Point + Vector2.right*CellWidth, this);
					HavePoint(cell.Point) &&
					!Points[PointAddress(cell.Point)].NotDeleted &&
					!HavePoint(cell.Point + Vector2.up*CellHeight) &&
					!HavePoint(cell.Point + Vector2.down*CellHeight);
					cell = new RoadPoint(cell.Point + Vector2.right*CellWidth, this))
				{
					line.Add(cell);
				}
			}
			else
			{
				for (cell = new RoadPoint(roadPoint.Point + Vector2.up*CellHeight, this);
					HavePoint(cell.Point) &&
					!Points[PointAddress(cell.Point)].NotDeleted &&
					!HavePoint(cell.Point + Vector2.right*CellWidth) &&
					!HavePoint(cell.Point + Vector2.left*CellWidth);
					cell = new RoadPoint(cell.Point + Vector2.up*CellHeight, this))
				{
					line.Add(cell);
				}
				for (cell = new RoadPoint(roadPoint.Point + Vector2.down*CellHeight, this);
					HavePoint(cell.Point) &&
					!Points[PointAddress(cell.Point)].NotDeleted &&
					!HavePoint(cell.Point + Vector2.right*CellWidth) &&
					!HavePoint(cell.Point + Vector2.left*CellWidth);
					cell = new RoadPoint(cell.Point + Vector2.down*CellHeight, this))
				{
					line.Add(cell);
				}
			}
			return line;
		}

		protected void SelectRoadPart()
		{
			Vector3 clickPoint = GameCamera.instance.ScreenPointToNavCoord();
			// CurrentPoint is set even when the click misses every cell, so it can become null
			// here.
			RoadPoint roadPoint = GetRoadPoint(clickPoint);
			CurrentPoint = roadPoint;
			if (roadPoint != null)
			{
				RoadPoint[] line = GetLine(roadPoint).ToArray();
				if (line.Length > 0)
				{
					RoadHighlight.instance.HighlightLine(line);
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
			// Waits one frame before reading CurrentPoint and Points.
			yield return null;
			List<RoadPoint> connectedRoad = GetRoadForPoint();
			if (connectedRoad != null)
			{
				foreach (RoadPoint roadPoint in connectedRoad)
				{
					// Only cells not yet on the road are added, so CancelChanges never removes a
					// cell that existed before this build.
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
			// Coordinates are truncated toward zero: (3.7, -2.2) gives "3_-2", and so does (3.2,
			// -2.9).
			return ((int)pPoint.x).ToString() + "_" + ((int)pPoint.y).ToString();
		}

		public bool HavePoint(Vector2 pPoint)
		{
			return Points.ContainsKey(PointAddress(pPoint));
		}

		protected RoadPoint GetRoadPoint(Vector3 worldPoint)
		{
			// Linear scan that compares exact Vector2 equality against the Point of a RoadPoint
			// built from the world position.
			RoadPoint snapped = new RoadPoint(worldPoint, this);
			foreach (RoadPoint point in Points.Values)
			{
				if (point.Point == snapped.Point)
				{
					return point;
				}
			}
			return null;
		}

		protected virtual void ReCalPointTypes()
		{
			foreach (RoadPoint roadPoint in Points.Values)
			{
				// CrossRailway cells keep their type; all others are rebuilt as a neighbour
				// bitmask.
				if (roadPoint.Type != RoadPointType.CrossRailway)
				{
					roadPoint.Type = RoadPointType.None;
					if (HavePoint(roadPoint.Point + new Vector2(CellWidth, 0f)))
					{
						// Bits: right 1, left 2, down 4, up 8. A cell with right and up neighbours
						// gets 1 + 8 = 9.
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

		/// <summary>
		/// Returns the first setting whose Type matches the cell, falling back to Settings[0], so
		/// Settings must hold at least one entry.
		/// </summary>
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
			RoadPoint[] sorted = new RoadPoint[Points.Count];
			Points.Values.CopyTo(sorted, 0);
			// Bubble sort, ascending by distance to currentPoint, O(n²) in the number of cells.
			for (int i = 0; i < sorted.Length - 1; i++)
			{
				for (int j = 0; j < sorted.Length - i - 1; j++)
				{
					if (Vector2.Distance(sorted[j].Point, currentPoint.Point) > Vector2.Distance(sorted[j + 1].Point, currentPoint.Point))
					{
						RoadPoint farther = sorted[j];
						sorted[j] = sorted[j + 1];
						sorted[j + 1] = farther;
					}
				}
			}
			return sorted;
		}

		public virtual bool HaveNeiberhoods(RoadPoint roadPoint)
		{
			return HavePoint(roadPoint.Point + new Vector2(CellWidth, 0f)) || HavePoint(roadPoint.Point + new Vector2(-CellWidth, 0f)) || HavePoint(roadPoint.Point + new Vector2(0f, -CellHeight)) || HavePoint(roadPoint.Point + new Vector2(0f, CellHeight));
		}

		protected List<RoadPoint> GetRoadForPoint()
		{
			List<RoadPoint> path = new List<RoadPoint>();
			RoadPoint nearest = null;
			if (CurrentPoint == null)
			{
				return path;
			}
			RoadPoint[] sortedByDistancePoints = GetSortedByDistancePoints(CurrentPoint);
			if (sortedByDistancePoints == null)
			{
				return path;
			}
			// The cell closest to CurrentPoint becomes the start point of the search.
			nearest = sortedByDistancePoints.First<RoadPoint>(null);
			path = new RoadSearcher(this, nearest).FindPath(CurrentPoint);
			if (nearest != null && path.Contains(nearest))
			{
				// The nearest cell is already part of the road, so it is dropped from the cells to
				// add.
				path.Remove(nearest);
			}
			if (path != null && path.Count == 0)
			{
				// When the search gives no cells, CurrentPoint alone is returned, so a first cell
				// can be placed with no path.
				path.Add(CurrentPoint);
			}
			return path;
		}

		public virtual void CancelChanges()
		{
			RoadPoint[] allPoints = new RoadPoint[Points.Count];
			Points.Values.CopyTo(allPoints, 0);
			foreach (RoadPoint roadPoint in UnconfirmedPoints)
			{
				Points.Remove(PointAddress(roadPoint.Point));
			}
			UnconfirmedPoints.Clear();
		}

		public virtual void ConfirmChanges(bool forced = false)
		{
			// Tags are written for every cell, not only the unconfirmed ones.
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
			// The mesh is created once and stored on the MeshFilter as a shared mesh. Later calls
			// reuse it and clear it.
			if (_mesh == null)
			{
				MeshFilter meshFilter = GetComponent<MeshFilter>();
				meshFilter.sharedMesh = new Mesh();
				_mesh = meshFilter.sharedMesh;
			}
			_mesh.Clear();
			int count = Points.Count;
			if (_autoUpdateTypes)
			{
				// Types must be up to date before GetPointSetting picks each cell's sprite
				// settings.
				ReCalPointTypes();
			}
			// Each cell needs 4 vertices, 4 UVs and 6 triangle indices, so 10 cells give 40, 40
			// and 60.
			Vector3[] vertices = new Vector3[count*4];
			int[] triangles = new int[count*6];
			Vector2[] uvs = new Vector2[count*4];
			int vertexIndex = 0;
			int uvIndex = 0;
			int triangleIndex = 0;
			foreach (RoadPoint roadPoint in Points.Values)
			{
				RoadPointSettings pointSetting = GetPointSetting(Settings, roadPoint);
				Rect pointRect = roadPoint.GetPointRect();
				// Two triangles (2,1,0) and (0,3,2) cover the quad. They use indices of the
				// vertices written just below, in the order bottom-left, bottom-right, top-right,
				// top-left.
				triangles[triangleIndex++] = vertexIndex + 2;
				triangles[triangleIndex++] = vertexIndex + 1;
				triangles[triangleIndex++] = vertexIndex;
				triangles[triangleIndex++] = vertexIndex;
				triangles[triangleIndex++] = vertexIndex + 3;
				triangles[triangleIndex++] = vertexIndex + 2;
				// The quad lies flat at height 0: the rect's x maps to world X and its y to world
				// Z.
				vertices[vertexIndex++] = new Vector3(pointRect.xMin, 0f, pointRect.yMin);
				vertices[vertexIndex++] = new Vector3(pointRect.xMax, 0f, pointRect.yMin);
				vertices[vertexIndex++] = new Vector3(pointRect.xMax, 0f, pointRect.yMax);
				vertices[vertexIndex++] = new Vector3(pointRect.xMin, 0f, pointRect.yMax);
				Rect uvRect = pointSetting.sprite.UVs(Vector2.one*0.5f);
				Vector2 uvBottomLeft = new Vector2(uvRect.xMin, uvRect.yMin);
				Vector2 uvBottomRight = new Vector2(uvRect.xMax, uvRect.yMin);
				Vector2 uvTopRight = new Vector2(uvRect.xMax, uvRect.yMax);
				Vector2 uvTopLeft = new Vector2(uvRect.xMin, uvRect.yMax);
				// rotateRight takes precedence over rotateLeft. Each rotation cycles the four UV
				// corners by one place, and flips are applied after it.
				if (pointSetting.rotateRight)
				{
					Vector2 swap = uvBottomLeft;
					uvBottomLeft = uvTopLeft;
					uvTopLeft = uvTopRight;
					uvTopRight = uvBottomRight;
					uvBottomRight = swap;
				}
				else if (pointSetting.rotateLeft)
				{
					Vector2 swap = uvBottomLeft;
					uvBottomLeft = uvBottomRight;
					uvBottomRight = uvTopRight;
					uvTopRight = uvTopLeft;
					uvTopLeft = swap;
				}
				if (pointSetting.flipX)
				{
					Vector2 swap = uvTopLeft;
					uvTopLeft = uvTopRight;
					uvTopRight = swap;
					swap = uvBottomLeft;
					uvBottomLeft = uvBottomRight;
					uvBottomRight = swap;
				}
				if (pointSetting.flipY)
				{
					Vector2 swap = uvTopLeft;
					uvTopLeft = uvBottomLeft;
					uvBottomLeft = swap;
					swap = uvTopRight;
					uvTopRight = uvBottomRight;
					uvBottomRight = swap;
				}
				uvs[uvIndex++] = uvBottomLeft;
				uvs[uvIndex++] = uvBottomRight;
				uvs[uvIndex++] = uvTopRight;
				uvs[uvIndex++] = uvTopLeft;
			}
			_mesh.vertices = vertices;
			_mesh.triangles = triangles;
			_mesh.uv = uvs;
			_mesh.RecalculateNormals();
			_mesh.RecalculateBounds();
		}

		protected JsonObject Serialize(RoadPoint[] points, string key)
		{
			// Each cell becomes [x, y, IsCross, NotDeleted], and the array is wrapped in an object
			// under key.
			JsonArray jsonArray = new JsonArray(points.Length);
			int count = 0;
			foreach (RoadPoint roadPoint in points)
			{
				float[] coords = new float[]
				{
					roadPoint.Point.x,
					roadPoint.Point.y
				};
				JsonArray pointData = new JsonArray
				{
					coords[0],
					coords[1],
					roadPoint.IsCross,
					roadPoint.NotDeleted
				};
				jsonArray.Add(pointData);
				count++;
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
				foreach (JsonArray pointData in jsonArray)
				{
					// Entries with fewer than three values are logged and skipped; the fourth
					// value, NotDeleted, is optional.
					if (pointData.Count < 3)
					{
						Debug.LogError("Error when deserializting the road. Point doesn't have 3 values: " + pointData.ToString());
					}
					else
					{
						float x = pointData[0].Cast(0f);
						float y = pointData[1].Cast(0f);
						RoadPoint roadPoint = new RoadPoint(new Vector2(x, y), this);
						roadPoint.IsCross = pointData[2].Cast(false);
						if (pointData.Count > 3)
						{
							roadPoint.NotDeleted = pointData[3].Cast(false);
						}
						AddPoint(roadPoint);
					}
				}
				// Stored cells that match an InitPoints position take its Type and NotDeleted.
				// ReBuild with type updates resets Type unless it is CrossRailway.
				foreach (RoadPoint initPoint in InitPoints)
				{
					if (Points.ContainsKey(PointAddress(initPoint.Point)))
					{
						Points[PointAddress(initPoint.Point)].Type = initPoint.Type;
						Points[PointAddress(initPoint.Point)].NotDeleted = initPoint.NotDeleted;
					}
				}
			}
			else
			{
				// With no array under key, the road is rebuilt from InitPoints instead.
				Init(InitPoints);
			}
		}
	}
}
