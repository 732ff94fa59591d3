/*
 * Path modifier that turns each corner of a vector path into a point shifted sideways to the right
 * of travel. Near turns, the side shift is scaled by how far the path bends, and a fixed offset is
 * added per axis.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Road;
using Pathfinding.Util;
using UnityEngine;

namespace Pathfinding
{
	[Serializable]
	public class RoadPathModifier : MonoModifier
	{
		public Vector3 AbsoluteOffsetX = new Vector3(0f, 0.2f, 0f);
		public Vector3 AbsoluteOffsetZ = new Vector3(0.2f, 0f, 0f);
		public float Offset = 0.5f;

		public override ModifierData input
		{
			get
			{
				return ModifierData.All;
			}
		}

		public override ModifierData output
		{
			get
			{
				return ModifierData.VectorPath | ModifierData.StrictVectorPath;
			}
		}

		public override void Apply(Path p, ModifierData source)
		{
			if (p.vectorPath == null)
			{
				Debug.LogWarning("Can't process NULL path (has another modifier logged an error?)");
				return;
			}
			List<Vector3> shiftedPath = null;
			shiftedPath = OffsetPath(p.vectorPath);
			if (shiftedPath != p.vectorPath)
			{
				// The old list goes back to the pool, and the new pooled list replaces it on the
				// path.
				ListPool<Vector3>.Release(p.vectorPath);
				p.vectorPath = shiftedPath;
			}
		}

		public List<Vector3> OffsetPath(List<Vector3> path)
		{
			List<Vector3> result = ListPool<Vector3>.Claim();
			// The untouched first point is kept, followed by one shifted point for every input
			// point, so the result has Count + 1 points. The path must hold at least one point.
			result.Add(path[0]);
			for (int i = 0; i < path.Count; i++)
			{
				Vector3 direction;
				if (i == 0)
				{
					direction = path.GetClamped(i + 1, default(Vector3)) - path[i];
				}
				else
				{
					direction = path[i] - path[i - 1];
				}
				Vector3 smoothDirection;
				if (i == 0)
				{
					smoothDirection = path.GetClamped(i + 1, default(Vector3)) - path.GetClamped(i, default(Vector3));
				}
				else
				{
					// Looks ahead by blending the chord two steps ahead (30%) with the chord
					// across the point (70%).
					smoothDirection = (path.GetClamped(i + 2, default(Vector3)) - path.GetClamped(i, default(Vector3)))*0.3f + (path.GetClamped(i + 1, default(Vector3)) - path.GetClamped(i - 1, default(Vector3)))*0.7f;
				}
				direction.Normalize();
				smoothDirection.Normalize();
				// Perpendicular in the XZ plane, to the right of travel: moving along +Z gives +X.
				Vector3 side = new Vector3(direction.z, 0f, -direction.x);
				// A dot of 0 gives 1; 0.2 gives 0.4; −0.2 gives 1.4. The shift shrinks when the
				// path bends toward the offset side and grows when it bends away.
				float offsetScale = 1f - Mathf.Max(Vector3.Dot(side, smoothDirection), 0f)*3f - Mathf.Min(Vector3.Dot(side, smoothDirection), 0f)*2f;
				// Going straight along +Z with the defaults gives (1,0,0)·0.5 + (0.2,0,0) =
				// (0.7,0,0). Segments along X get AbsoluteOffsetX instead.
				Vector3 offset = new Vector3(smoothDirection.z, 0f, -smoothDirection.x)*Offset*offsetScale + AbsoluteOffsetX*Mathf.Abs(Vector3.Dot(direction, Vector3.right)) + AbsoluteOffsetZ*Mathf.Abs(Vector3.Dot(direction, Vector3.forward));
				result.Add(path[i] + offset);
			}
			return result;
		}
	}
}
