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
				ModifierData modifierData = ModifierData.VectorPath;
				return modifierData | ModifierData.StrictVectorPath;
			}
		}

		public override void Apply(Path p, ModifierData source)
		{
			if (p.vectorPath == null)
			{
				Debug.LogWarning("Can't process NULL path (has another modifier logged an error?)");
				return;
			}
			List<Vector3> list = null;
			list = OffsetPath(p.vectorPath);
			if (list != p.vectorPath)
			{
				ListPool<Vector3>.Release(p.vectorPath);
				p.vectorPath = list;
			}
		}

		public List<Vector3> OffsetPath(List<Vector3> path)
		{
			List<Vector3> list = ListPool<Vector3>.Claim();
			list.Add(path[0]);
			for (int i = 0; i < path.Count; i++)
			{
				Vector3 vector;
				if (i == 0)
				{
					vector = path.GetClamped(i + 1, default(Vector3)) - path[i];
				}
				else
				{
					vector = path[i] - path[i - 1];
				}
				Vector3 vector2;
				if (i == 0)
				{
					vector2 = path.GetClamped(i + 1, default(Vector3)) - path.GetClamped(i, default(Vector3));
				}
				else
				{
					vector2 = (path.GetClamped(i + 2, default(Vector3)) - path.GetClamped(i, default(Vector3)))*0.3f + (path.GetClamped(i + 1, default(Vector3)) - path.GetClamped(i - 1, default(Vector3)))*0.7f;
				}
				vector.Normalize();
				vector2.Normalize();
				Vector3 vector3 = new Vector3(vector.z, 0f, -vector.x);
				float num = 1f - Mathf.Max(Vector3.Dot(vector3, vector2), 0f)*3f - Mathf.Min(Vector3.Dot(vector3, vector2), 0f)*2f;
				vector = new Vector3(vector2.z, 0f, -vector2.x)*Offset*num + AbsoluteOffsetX*Mathf.Abs(Vector3.Dot(vector, Vector3.right)) + AbsoluteOffsetZ*Mathf.Abs(Vector3.Dot(vector, Vector3.forward));
				list.Add(path[i] + vector);
			}
			return list;
		}
	}
}
