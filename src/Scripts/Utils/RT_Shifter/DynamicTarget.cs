/*
 * Keeps a static list of enabled instances and raises static and per-instance events when an
 * instance is enabled or disabled. The list is updated before the events fire, so handlers see the
 * current membership.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using UnityEngine;

public class DynamicTarget : MonoBehaviour {
    public StringHashed Name   = "testTarget";
    public static event Action<DynamicTarget> OnEnabled;
    public static event Action<DynamicTarget> OnDisabled;
    public static List<DynamicTarget> Existing = new List<DynamicTarget>();

    public event Action<DynamicTarget> OnThisEnabled;
    public event Action<DynamicTarget> OnThisDisabled;

    private void OnEnable() {
        Existing.Add(this);
        OnEnabled.Execute(this);
        OnThisEnabled.Execute(this);
    }
    private void OnDisable() {
        Existing.Remove(this);
        OnDisabled.Execute(this);
        OnThisDisabled.Execute(this);
    }
}
