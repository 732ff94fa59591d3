// Stand-in for NGUI 3.x's tweens (UITweener, TweenScale, TweenAlpha, EventDelegate), acting on this project's uGUI objects.
// A played tween moves its factor towards its end over `duration` seconds of frames, then disables itself and calls onFinished.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventDelegate
{
    public delegate void Callback();

    Callback callback;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public void Execute()
    {
        if (callback != null)
            callback();
    }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut
    }

    public Method method = Method.Linear;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float factor;
    float direction = 1f;

    public void PlayForward()
    {
        direction = 1f;
        enabled = true;
    }

    public void PlayReverse()
    {
        direction = -1f;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        factor = direction < 0f ? 1f : 0f;
        Sample(factor);
    }

    void Update()
    {
        // This uses the scaled Time.deltaTime and starts with no delay. NGUI's tweener ignores the
        // time scale by default and can wait a set delay before starting.
        factor += duration > 0f ? direction * Time.deltaTime / duration : direction;
        bool finished = direction > 0f ? factor >= 1f : factor <= 0f;
        factor = Mathf.Clamp01(factor);
        Sample(factor);
        if (!finished)
            return;
        enabled = false;
        List<EventDelegate> callbacks = onFinished;
        if (callbacks == null)
            return;
        for (int i = 0; i < callbacks.Count; i++)
            callbacks[i].Execute();
    }

    void Sample(float value)
    {
        // The eased value goes straight to OnUpdate here. NGUI also passes it through an
        // animationCurve and offers loop and ping-pong styles, which this stub lacks, so every
        // play here runs once.
        switch (method)
        {
            case Method.EaseIn:
                value = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - value));
                break;
            case Method.EaseOut:
                value = Mathf.Sin(0.5f * Mathf.PI * value);
                break;
            case Method.EaseInOut:
                value -= Mathf.Sin(value * 2f * Mathf.PI) / (2f * Mathf.PI);
                break;
            case Method.BounceIn:
                value = Bounce(value);
                break;
            case Method.BounceOut:
                value = 1f - Bounce(1f - value);
                break;
        }
        OnUpdate(value);
    }

    static float Bounce(float value)
    {
        if (value < 0.363636f)
            return 7.5625f * value * value;
        if (value < 0.727272f)
            return 7.5625f * (value - 0.545454f) * (value - 0.545454f) + 0.75f;
        if (value < 0.909090f)
            return 7.5625f * (value - 0.818181f) * (value - 0.818181f) + 0.9375f;
        return 7.5625f * (value - 0.9545454f) * (value - 0.9545454f) + 0.984375f;
    }

    protected abstract void OnUpdate(float value);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float value)
    {
        transform.localScale = from * (1f - value) + to * value;
    }
}

// Fades the CanvasGroup of its object, or else its Graphic. Forward is a fade-in (from 0 to 1), as the callers play it.
public class TweenAlpha : UITweener
{
    public float from = 0f;
    public float to = 1f;

    protected override void OnUpdate(float value)
    {
        float alpha = from * (1f - value) + to * value;
        CanvasGroup group = GetComponent<CanvasGroup>();
        if (group != null)
        {
            group.alpha = alpha;
            return;
        }
        Graphic graphic = GetComponent<Graphic>();
        if (graphic != null)
        {
            Color color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }
    }
}
