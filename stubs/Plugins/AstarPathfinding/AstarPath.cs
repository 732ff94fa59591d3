// Stand-in for A* Pathfinding Project 3.x's AstarPath (global namespace there), the scene's pathfinder: always active,
// with one graph, an open plane of one-unit nodes; a node is made when first asked for and then kept, with its tag.
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath
{
    public static readonly AstarPath active = new AstarPath();

    readonly Dictionary<(int, int), GraphNode> nodes = new Dictionary<(int, int), GraphNode>();

    public NNInfo GetNearest(Vector3 position)
    {
        var key = ((int)Math.Floor(position.x), (int)Math.Floor(position.z));
        GraphNode node;
        if (!nodes.TryGetValue(key, out node))
            nodes[key] = node = new GraphNode();
        return new NNInfo { node = node };
    }
}
