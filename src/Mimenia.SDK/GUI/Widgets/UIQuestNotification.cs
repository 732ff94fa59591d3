/*
 * IsVisible is true only while the flag set through IsEnabled is on and the instance that woke
 * last still exists and is active and enabled.
 */
using UnityEngine;

public class UIQuestNotification : MonoBehaviour
{
    static UIQuestNotification instance;

    static bool isEnabled = true;

    public static bool IsEnabled
    {
        set { isEnabled = value; }
    }

    public static bool IsVisible
    {
        get { return isEnabled && instance != null && instance.isActiveAndEnabled; }
    }

    void Awake()
    {
        instance = this;
    }
}
