/*
 * Moves a town unit either with the base Unit movement or, when MoveAroundWithNavigator is set,
 * through the attached NavAgent pathfinder. Awake connects the agent's move and stop callbacks to
 * the unit's onMove and onStop delegates, and the OnMove and OnStop handlers keep the appearance,
 * the IsMoving flag and local avoidance up to date. The move and stop overrides stop the agent
 * before handing work to the base class. Enabled units that take part in avoidance share one
 * static list, which GetOthers returns.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Timer;
using Pathfinding;
using UnityEngine;

using Debug = UnityEngine.Debug;

[RequireComponent(typeof (NavAgent))]
public class TownUnit : Unit {
    private NavAgent navAgent;
    public bool          MoveAroundWithNavigator;
    [SerializeField] private float speed = 1f;
    public bool IncludeInAvoidanceList = true;

    /// <summary>
    /// Shared by all TownUnits; a unit is added in OnEnable and removed in OnDisable, but only when
    /// IncludeInAvoidanceList is set.
    /// </summary>
    private static readonly List<Unit> Units = new List<Unit>();

    #region Properties
    public float Speed {
        get { return speed; }
        set { speed = value; }
    }
    #endregion

    protected override void Awake() {
        base.Awake();

        if (appearance == null && appearancePrefab != null)
            SetupAppearance();
        OnStop += u => {
                      if (appearance != null)
                          appearance.OnStop();
                      IsMoving = false;
                  };
              // Local avoidance runs only once the unit has a View.
              OnMove += (u, position) => {
                            IsMoving = true;
                            if (appearance != null)
                                appearance.OnMove(position, 1f);
                            if (View != null)
                                DoLocalAvoidance();
                        };

        navAgent = GetComponent<NavAgent>();
        navAgent.onStop = () => onStop.Execute(this);
        // Each agent update moves the transform at most Time.deltaTime * speed toward the reported
        // point; for example, speed 1 at 0.02 s per frame moves 0.02 units.
        navAgent.onMove += _pos => {
                               onMove.Execute(this, _pos);
                               MoveVector = _pos - transform.position;
                               transform.position = Vector3.MoveTowards(transform.position, _pos,
                                                                        Time.deltaTime * speed);
                           };

        gameObject.AddComponent<SimpleSmoothModifier>();
    }

    public override bool Move(Vector3 _point) {
        if (!MoveAroundWithNavigator)
            return base.Move(_point);

        // StopWalking also stops the agent, so any earlier route is dropped before the new one
        // starts.
        StopWalking();
        IsMoving = true;
        return navAgent.MoveToPoint(_point);
    }

    public override bool Move(params Vector3[] _point) {
        if (!MoveAroundWithNavigator)
            return base.Move(_point);

        StopWalking();
        IsMoving = true;
        return navAgent.MoveToPoint(_point);
    }

    public void Stop() {
        StopWalking();

        // A moving agent is stopped and reports the stop through its onStop callback; otherwise
        // the stop is raised directly if the unit still counts as moving.
        if (navAgent.IsMoving())
            navAgent.Stop();
        else if (IsMoving)
            onStop.Execute(this);
    }

    public override void StopWalking() {
        navAgent.Stop();
        base.StopWalking();
    }

    public event Action OnEnabled;

    private void OnEnable() {
        if (IncludeInAvoidanceList)
            Units.Add(this);
        OnEnabled.Execute();
    }

    protected override void OnDisable() {
        base.OnDisable();
        if (IncludeInAvoidanceList)
            Units.Remove(this);
    }

    protected override List<Unit> GetOthers() {
        return Units;
    }

    protected override float GetSpeed() {
        return speed;
    }

    protected override float GetHalfSize() {
        return 0.7f;
    }

    public override void Move(BezierPath _path) {
        // The flag is saved and restored so that the base path move leaves it as the caller set
        // it.
        var savedMoveAround = MoveAroundWithNavigator;
        base.Move(_path);
        MoveAroundWithNavigator = savedMoveAround;
    }

    public override void MoveAround(UnitPath _pathData, BoxCollider _firstPoint = null) {
        IsMoving = true;
        navAgent.MoveToPoint(_firstPoint != null ? _firstPoint.GetRandomPoint() : _pathData.GetFirst().GetRandomPoint());
        if (_pathData == null || _pathData.IsEmtpy()) {
            Move(_firstPoint.GetRandomPoint());
            return;
        }

        base.MoveAround(_pathData, _firstPoint);
    }

    protected override void MoveStep(Transform _trans, Vector3 _destination, float _speed) {
        // Base stepping is skipped while the agent has an active route, so the two systems do not
        // both move the transform.
        if (!navAgent.IsMoving())
            base.MoveStep(_trans, _destination, _speed);
    }

    protected override void MoveStart(Vector3 _destination) {
        if (MoveAroundWithNavigator)
            navAgent.MoveToPoint(_destination);
        // The destination is relative to the parent, so listeners are given the world position.
        onMove.Execute(this, Trans.parent.position + _destination);
    }

    protected override void MoveStop() {
        base.MoveStop();
        if (navAgent.IsMoving())
            navAgent.Stop();
        else
            onStop.Execute(this);
    }
}
