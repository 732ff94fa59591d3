using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The loop of box areas a unit walks around (the box colliders on this object and its children).
/// </summary>
public class UnitPath : MonoBehaviour
{
    public List<BoxCollider> Areas { get { return new List<BoxCollider>(GetComponentsInChildren<BoxCollider>()); } }

    public BoxCollider GetFirst() { return GetComponentInChildren<BoxCollider>(); }

    public bool IsEmtpy() { return GetFirst() == null; }
}
