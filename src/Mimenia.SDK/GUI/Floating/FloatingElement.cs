/*
 * Keeps a transform at a target, or moves it between several. With one target it sits at that
 * target's position plus side. With more, it travels along the chain one leg per second, each
 * coordinate interpolated by the leg's ease. Targets destroyed since the last frame are dropped
 * together with their eases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FloatingElement : MonoBehaviour
{
    readonly List<Transform> targets = new List<Transform>();

    readonly List<Func<float, float, float, float>> eases = new List<Func<float, float, float, float>>();

    internal Vector3 side;

    float time;

    internal void Append(Transform target, Func<float, float, float, float> ease)
    {
        targets.Add(target);
        // A null ease falls back to Mathf.Lerp, so the two lists always stay the same length.
        eases.Add(ease ?? (Func<float, float, float, float>)Mathf.Lerp);
    }

    public Transform GetTarget(Func<Transform, bool> filter)
    {
        foreach (var target in targets)
        {
            if (target != null && filter(target))
                return target;
        }
        return null;
    }

    void LateUpdate()
    {
        // Walks backwards so that removing an entry does not shift the indices still to be
        // visited.
        for (int i = targets.Count - 1; i >= 0; i--)
        {
            if (targets[i] == null)
            {
                targets.RemoveAt(i);
                eases.RemoveAt(i);
            }
        }
        if (targets.Count == 0)
            return;

        if (targets.Count == 1)
        {
            transform.position = targets[0].position + side;
            return;
        }

        time += Time.deltaTime;
        // Each second covers one leg, and the chain starts over: with 3 targets, second 0 goes
        // from 0 to 1, second 1 from 1 to 2, and second 2 goes from 0 to 1 again.
        int leg = (int)time % (targets.Count - 1);
        float t = time - (int)time;
        // Each leg uses the ease appended with its end target, so the leg from 0 to 1 uses
        // eases[1].
        var ease = eases[Mathf.Min(leg + 1, eases.Count - 1)];
        Vector3 from = targets[leg].position;
        Vector3 to = targets[leg + 1].position;
        transform.position = new Vector3(ease(from.x, to.x, t), ease(from.y, to.y, t), ease(from.z, to.z, t));
    }
}
