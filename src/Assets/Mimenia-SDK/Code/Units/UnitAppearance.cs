/*
 * Sets the Walk bool on the child Animator when movement starts and stops, and returns the length
 * of the current layer-0 state. Each of these does nothing, or returns 0, when no Animator is
 * found.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitAppearance : MonoBehaviour
{
    public List<string> IdleAnimationStates = new List<string>();

    static readonly int Walk = Animator.StringToHash("Walk");

    Animator Animator { get { return GetComponentInChildren<Animator>(); } }

    public void OnMove(Vector3 _position, float _speed)
    {
        if (Animator != null) Animator.SetBool(Walk, true);
    }

    public void OnStop()
    {
        if (Animator != null) Animator.SetBool(Walk, false);
    }

    public float CurrentAnimationTime()
    {
        return Animator != null ? Animator.GetCurrentAnimatorStateInfo(0).length : 0f;
    }
}
