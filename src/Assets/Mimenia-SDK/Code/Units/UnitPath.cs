/*
 * Treats each child BoxCollider as one area of a path; Areas builds a new list in hierarchy order
 * on every access.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitPath : MonoBehaviour
{
    public List<BoxCollider> Areas { get { return new List<BoxCollider>(GetComponentsInChildren<BoxCollider>()); } }

    public BoxCollider GetFirst() { return GetComponentInChildren<BoxCollider>(); }

    public bool IsEmtpy() { return GetFirst() == null; }
}
