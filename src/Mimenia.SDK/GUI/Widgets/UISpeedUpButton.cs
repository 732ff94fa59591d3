using System;
using UnityEngine;

/// <summary>
/// Speed-up button over a busy building: Current while it is shown, OnShow/OnHide when it appears or goes.
/// </summary>
public class UISpeedUpButton : MonoBehaviour
{
    public static UISpeedUpButton Current;

    public static Action OnShow;

    public static Action OnHide;

    void OnEnable()
    {
        Current = this;
        if (OnShow != null)
            OnShow();
    }

    void OnDisable()
    {
        if (Current == this)
            Current = null;
        if (OnHide != null)
            OnHide();
    }
}
