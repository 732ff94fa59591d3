/*
 * Road grid cells: each RoadPoint stores the lower-left corner of its cell and can give that
 * cell's rect, its center and the nearest navigation graph node. RoadSearcher builds an L-shaped
 * chain of cells between two points.
 */
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace Mimenia.SDK.Road
{
	public enum RoadPointType
	{
		None = 0,
		CrossRailway = 16,
	}

	[Serializable]
	public class RoadPointSettings
	{
		public RoadPointType Type;
		public Sprite sprite;
		public bool rotateRight;
		public bool rotateLeft;
		public bool flipX;
		public bool flipY;
	}

	[Serializable]
	public class RoadPoint
	{
		public Vector2 Point;
		/// <summary>
		/// Not serialized, so a deserialized point has no road until one is assigned.
		/// </summary>
		[NonSerialized]
		public RoadBase Road;
		public RoadPointType Type;
		public bool IsCross;
		public bool NotDeleted;

		public RoadPoint(Vector2 _gridPoint, RoadBase _road)
		{
			Point = _gridPoint;
			Road = _road;
		}

		/// <summary>
		/// Snaps down to the cell corner: a cell width of 2 and x 5.3 give floor(2.65) × 2 = 4, and
		/// x -0.5 gives -2.
		/// </summary>
		public RoadPoint(Vector3 _worldPoint, RoadBase _road)
			: this(new Vector2((float)System.Math.Floor(_worldPoint.x / _road.CellWidth) * _road.CellWidth, (float)System.Math.Floor(_worldPoint.z / _road.CellHeight) * _road.CellHeight), _road)
		{
		}

		public Vector2 PointToWorld { get { return Point + new Vector2(Road.CellWidth, Road.CellHeight) * 0.5f; } }

		public Rect GetPointRect() { return new Rect(Point.x, Point.y, Road.CellWidth, Road.CellHeight); }

		public List<GraphNode> GetPointNodes() { return new List<GraphNode> { AstarPath.active.GetNearest(new Vector3(PointToWorld.x, 0f, PointToWorld.y)).node }; }

		public bool IsAvailible() { return !Road.HavePoint(Point); }
	}

	public class RoadSearcher
	{
		readonly RoadBase road;
		readonly RoadPoint start;

		public RoadSearcher(RoadBase _road, RoadPoint _start)
		{
			road = _road;
			start = _start;
		}

		/// <summary>
		/// Steps one cell at a time, first along x and then along y, and begins with start itself;
		/// the cells are new points, not ones already on the road. With cells of 1, start (0,0) and
		/// target (2,1) give (0,0), (1,0), (2,0), (2,1). The half-cell tolerance ends each axis
		/// once the point is inside the target's cell.
		/// </summary>
		public List<RoadPoint> FindPath(RoadPoint _target)
		{
			var result = new List<RoadPoint>();
			if (start == null) return result;
			var point = start.Point;
			result.Add(start);
			while (Mathf.Abs(point.x - _target.Point.x) > road.CellWidth * 0.5f)
			{
				point.x += System.Math.Sign(_target.Point.x - point.x) * road.CellWidth;
				result.Add(new RoadPoint(point, road));
			}
			while (Mathf.Abs(point.y - _target.Point.y) > road.CellHeight * 0.5f)
			{
				point.y += System.Math.Sign(_target.Point.y - point.y) * road.CellHeight;
				result.Add(new RoadPoint(point, road));
			}
			return result;
		}
	}
}
