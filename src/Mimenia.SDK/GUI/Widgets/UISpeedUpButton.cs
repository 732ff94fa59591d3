/*
 * Publishes the most recently enabled button through Current and invokes the static OnShow and
 * OnHide callbacks as the button is enabled and disabled.
 */
using System;
using UnityEngine;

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
        // Current is cleared only if no other button has taken it since, so disabling an older
        // button leaves a newer one in place. OnHide still fires either way.
        if (Current == this)
            Current = null;
        if (OnHide != null)
            OnHide();
    }
}
