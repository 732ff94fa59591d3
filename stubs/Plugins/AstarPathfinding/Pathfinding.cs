// Stand-in for the A* Pathfinding Project 3.x types the game calls: Path, OnPathDelegate, GraphNode, NNInfo, ModifierData,
// MonoModifier, SimpleSmoothModifier and Pathfinding.Util.ListPool. The graph: see AstarPath; paths: see Seeker.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public List<Vector3> vectorPath;
    }

    public class GraphNode
    {
        public uint Tag { get; set; }
    }

    public struct NNInfo
    {
        public GraphNode node;
    }

    [Flags]
    public enum ModifierData
    {
        All = -1,
        None = 0,
        StrictVectorPath = 4,
        VectorPath = 8
    }

    // A path post-processing step; the Seeker on the same GameObject runs every enabled one on each path it delivers.
    public abstract class MonoModifier : MonoBehaviour
    {
        public abstract ModifierData input { get; }

        public abstract ModifierData output { get; }

        public abstract void Apply(Path p, ModifierData source);
    }

    public class SimpleSmoothModifier : MonoModifier
    {
        public override ModifierData input
        {
            get { return ModifierData.All; }
        }

        public override ModifierData output
        {
            get { return ModifierData.VectorPath; }
        }

        // The Seeker's paths are straight segments, which are already smooth.
        public override void Apply(Path p, ModifierData source)
        {
        }
    }
}

namespace Pathfinding.Util
{
    public static class ListPool<T>
    {
        static readonly Stack<List<T>> pool = new Stack<List<T>>();

        public static List<T> Claim()
        {
            return pool.Count > 0 ? pool.Pop() : new List<T>();
        }

        public static void Release(List<T> list)
        {
            list.Clear();
            pool.Push(list);
        }
    }
}
