/*
 * Moves a unit's localPosition toward target points over frames, one coroutine at a time: a fixed
 * list of points, an endless loop through a path's box areas, or endless random points in a
 * rectangle. Targets arrive in world space and are stored as offsets from the parent, while onMove
 * reports each new target back in world space. Every new move first stops the current one. Each
 * frame step also pushes the unit out of overlap with the units that GetOthers returns, and
 * subclasses supply those units, the speed and the half size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Unit : MonoBehaviour
{
    public UnitAppearance appearance;
    [SerializeField]
    protected GameObject appearancePrefab;

    protected Action<Unit> onStop;
    protected Action<Unit, Vector3> onMove;

    public event Action<Unit> OnStop { add { onStop += value; } remove { onStop -= value; } }
    public event Action<Unit, Vector3> OnMove { add { onMove += value; } remove { onMove -= value; } }

    public bool IsMoving { get; protected set; }
    public Vector3 MoveVector { get; set; }
    public Transform Trans { get; private set; }
    public EntityView View { get { return GetComponentInParent<EntityView>(); } }

    /// <summary>
    /// Handle of the running move coroutine, or null when idle; all walk methods share it, so
    /// starting one ends any other.
    /// </summary>
    Coroutine walk;

    protected abstract List<Unit> GetOthers();
    protected abstract float GetSpeed();
    protected abstract float GetHalfSize();

    protected virtual void Awake()
    {
        InitManual();
    }

    public void InitManual()
    {
        Trans = transform;
        if (appearance == null) appearance = GetComponentInChildren<UnitAppearance>();
    }

    protected virtual void OnDisable()
    {
        walk = null;
        IsMoving = false;
    }

    protected void SetupAppearance()
    {
        var view = Instantiate(appearancePrefab);
        view.transform.SetParent(Trans, false);
        appearance = view.GetComponent<UnitAppearance>();
    }

    public virtual bool Move(Vector3 _point)
    {
        return Move(new[] { _point });
    }

    /// <summary>
    /// Targets become parent-relative offsets once, here, so if the parent moves later the route
    /// moves with it.
    /// </summary>
    public virtual bool Move(params Vector3[] _points)
    {
        StopWalking();
        walk = StartCoroutine(Walk(Array.ConvertAll(_points, ToLocal)));
        return true;
    }

    public virtual void Move(BezierPath _path)
    {
        Move(_path.transform.position);
    }

    public virtual void MoveAround(UnitPath _path, BoxCollider _firstPoint = null)
    {
        StopWalking();
        // A null or empty path leaves the unit stopped and raises no event.
        if (_path == null || _path.IsEmtpy()) return;
        walk = StartCoroutine(Around(_path, _firstPoint ?? _path.GetFirst()));
    }

    public void MoveAroundGlobal(Vector3 _center, Vector2 _areaSize)
    {
        // A zero area means a single walk to the center, which ends with onStop, unlike the
        // endless wander.
        if (_areaSize == Vector2.zero)
        {
            Move(_center);
            return;
        }
        StopWalking();
        walk = StartCoroutine(AroundArea(_center, _areaSize));
    }

    public virtual void StopWalking()
    {
        if (walk != null) StopCoroutine(walk);
        walk = null;
        IsMoving = false;
    }

    protected virtual void MoveStep(Transform _trans, Vector3 _destination, float _speed)
    {
        _trans.localPosition = Vector3.MoveTowards(_trans.localPosition, _destination, _speed * Time.deltaTime);
    }

    protected virtual void MoveStart(Vector3 _destination)
    {
        IsMoving = true;
        if (onMove != null) onMove(this, ToWorld(_destination));
    }

    protected virtual void MoveStop()
    {
        IsMoving = false;
        if (onStop != null) onStop(this);
    }

    /// <summary>
    /// Each overlapping neighbour pushes this unit away on the horizontal plane by half the
    /// overlap; the other unit moves its own half only when it steps. Example: half sizes 0.5 and
    /// 0.5 give a minimum of 1, so at distance 0.6 this unit moves 0.2 away. Units at the very same
    /// spot are skipped, as they give no direction.
    /// </summary>
    protected void DoLocalAvoidance()
    {
        foreach (var other in GetOthers())
        {
            if (other == null || other == this) continue;
            var away = Trans.position - other.Trans.position;
            away.y = 0f;
            var distance = away.magnitude;
            var minimum = GetHalfSize() + other.GetHalfSize();
            if (distance > 0f && distance < minimum)
            {
                Trans.position += away / distance * (minimum - distance) * 0.5f;
            }
        }
    }

    IEnumerator Walk(Vector3[] _points)
    {
        // An empty array skips the loop and raises onStop at once, with no onMove.
        foreach (var point in _points)
        {
            MoveStart(point);
            while (!Step(point)) yield return null;
        }
        // Cleared before MoveStop, so a handler that starts a new move keeps its new handle.
        walk = null;
        MoveStop();
    }

    IEnumerator Around(UnitPath _path, BoxCollider _area)
    {
        var areas = _path.Areas;
        // IndexOf gives -1 for an area not in the list, which Max turns into the first area.
        var index = Math.Max(0, areas.IndexOf(_area));
        while (true)
        {
            var point = ToLocal(areas[index].GetRandomPoint());
            MoveStart(point);
            while (!Step(point)) yield return null;
            // Wraps around: with three areas, index 2 is followed by 0. The loop never ends and
            // never raises onStop.
            index = (index + 1) % areas.Count;
        }
    }

    IEnumerator AroundArea(Vector3 _center, Vector2 _size)
    {
        while (true)
        {
            // A random point in a _size.x by _size.y rectangle around the center on the horizontal
            // plane; size (4, 2) gives x within ±2 and z within ±1.
            var point = ToLocal(_center + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f) * _size.x, 0f, UnityEngine.Random.Range(-0.5f, 0.5f) * _size.y));
            MoveStart(point);
            while (!Step(point)) yield return null;
        }
    }

    /// <summary>
    /// True once within 0.01 units (squared distance 0.0001). Otherwise it moves at most speed ×
    /// deltaTime, for example 2 × 0.02 = 0.04 units, without overshooting, and then applies
    /// avoidance.
    /// </summary>
    bool Step(Vector3 _point)
    {
        if ((Trans.localPosition - _point).sqrMagnitude <= 0.0001f) return true;
        MoveStep(Trans, _point, GetSpeed());
        DoLocalAvoidance();
        return false;
    }

    Vector3 ToLocal(Vector3 _world) { return Trans.parent != null ? _world - Trans.parent.position : _world; }
    Vector3 ToWorld(Vector3 _local) { return Trans.parent != null ? Trans.parent.position + _local : _local; }
}
