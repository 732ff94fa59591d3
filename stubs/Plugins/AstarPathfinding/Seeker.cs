// Stand-in for A* Pathfinding Project 3.x's Seeker (global namespace there): the path on an open plane is the straight
// segment from start to end. It is delivered on the next frame, after the MonoModifiers on this GameObject ran on it.
using System.Collections;
using Pathfinding;
using Pathfinding.Util;
using UnityEngine;

public class Seeker : MonoBehaviour
{
    Path path;

    // A newer request supersedes a path not yet delivered: that one's callback is never called.
    public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
    {
        path = new Path();
        StartCoroutine(Compute(path, start, end, callback));
        return path;
    }

    IEnumerator Compute(Path p, Vector3 start, Vector3 end, OnPathDelegate callback)
    {
        yield return null;
        if (p != path)
            yield break;
        p.vectorPath = ListPool<Vector3>.Claim();
        p.vectorPath.Add(start);
        p.vectorPath.Add(end);
        ModifierData source = ModifierData.All;
        foreach (MonoModifier modifier in GetComponents<MonoModifier>())
        {
            if (!modifier.enabled)
                continue;
            modifier.Apply(p, source);
            source = modifier.output;
        }
        path = null;
        if (callback != null)
            callback(p);
    }
}
