/*
 * Follows a queue of waypoints one leg at a time. MoveToPoint fills the queue and starts
 * ConstructPathRoutine. ConstructPath asks the Seeker for a path to the next waypoint, and its
 * callback starts MoveRoutine. MoveRoutine never moves the transform itself: each frame it reports
 * the next path node through onMove and advances only once something else has brought the object
 * close enough. It then builds the next leg or stops. Stop ends every coroutine and raises onStop
 * only when a leg was moving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mimenia.SDK;

public class NavAgent : MonoBehaviour
{
	Queue<Vector3> waypoints;
	bool moving;
	bool constructingPath;

	public delegate void EventHandler();
	public EventHandler onStop;
	public delegate void DirectionEventHandler(Vector3 point);
	public DirectionEventHandler onMove;

	Vector3[] path;
	[NonSerialized] public bool WaitForGateCheck;

	Seeker seek;

	void Awake()
	{
		seek = gameObject.GetComponentInChildren<Seeker>(true);
		// Reuses a Seeker found anywhere in the hierarchy, even on an inactive child, and adds one
		// only when none exists.
		if (seek == null) seek = gameObject.AddComponent<Seeker>();
	}

	public bool IsMoving() { return moving || constructingPath; }

	void OnEnable() { }

	void OnDisable() { }

	void Refresh(EntityBuilder _entityBuilder, bool _b)
	{
		if (_b && moving) ConstructPath();
	}

	public bool MoveToPoint(params Vector3[] _points)
	{
		if (_points.Length == 0) return false;
		if (_points.Length <= 1)
		{
			// A single target closer than about 0.71 units (squared distance under 0.5) counts as
			// already reached, so the agent stops and returns false.
			Vector3 v = _points.Last() - transform.position;
			if (v.sqrMagnitude < 0.5f)
			{
				Stop();
				return false;
			}
		}
		waypoints = new Queue<Vector3>(_points);
		if (constructingPath)
		{
			Stop();
		}
		StopCoroutine("ConstructPathRoutine");
		if (gameObject.activeInHierarchy) StartCoroutine("ConstructPathRoutine");
		return true;
	}

	IEnumerator ConstructPathRoutine()
	{
		constructingPath = true;
		while (!Map.a) yield return null;
		ConstructPath();
	}

	void ConstructPath()
	{
		if (waypoints.Count == 0)
		{
			Stop();
			return;
		}
		constructingPath = true;
		seek.StartPath(transform.position, waypoints.Dequeue(), p =>
		{
			// Unity's overloaded == is true once the component is destroyed, so a Seeker callback
			// that arrives late does nothing.
			if (this == null) return;
			if (moving)
			{
				Stop();
			}
			path = p.vectorPath.ToArray();
			constructingPath = false;
			OnPathCalculated();
			if (gameObject.activeInHierarchy) StartCoroutine(MoveRoutine(path));
		});
	}

	public void OnPathCalculated() { }

	protected IEnumerator MoveRoutine(Vector3[] _path)
	{
		if (_path.Length == 0)
		{
			yield return null;
			Stop();
			yield break;
		}
		moving = true;
		int lastIndex = _path.Length - 1;
		var trans = transform;
		int currentPathIndex = 0;
		Vector3 nextNode = _path[Mathf.Min(lastIndex, currentPathIndex + 1)];
		while (moving)
		{
			if (currentPathIndex == lastIndex)
			{
				yield return null;
				// moving is cleared first so the Stop inside the next path callback does not raise
				// onStop between legs.
				if (waypoints.Count > 0)
				{
					moving = false;
					ConstructPath();
					yield break;
				}
				Stop();
				yield break;
			}
			if (onMove != null) onMove(nextNode);
			// A node counts as reached within squared distance 0.001 (about 0.03 units). For
			// example, a 3-point path ends after nodes 1 and 2 are reached, because nextNode
			// always leads currentPathIndex by one.
			if ((trans.position - nextNode).sqrMagnitude < 0.001f)
			{
				currentPathIndex++;
				nextNode = _path[Mathf.Min(lastIndex, currentPathIndex + 1)];
			}
			yield return null;
		}
	}

	public void Stop()
	{
		StopAllCoroutines();
		constructingPath = false;
		if (!moving) return;
		moving = false;
		if (onStop != null) onStop();
	}

	void OnDrawGizmos()
	{
		if (path == null || path.Length == 0) return;
		Gizmos.color = Color.white;
		for (int i = 0; i < path.Length - 1; i++)
		{
			Gizmos.DrawLine(path[i], path[i + 1]);
		}
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.position, 0.1f);
		Gizmos.DrawCube(path[Mathf.Max(path.Length - 1, 0)], new Vector3(0.1f, 1, 0.1f));
	}
}
