/*
 * Two in-out easing curves that map `value` from 0 to 1 onto the range start to end. In both, 0
 * gives start, 0.5 gives the midpoint and 1 gives end.
 */
using UnityEngine;

public static class Easing
{
    public static float easeInOutBack(float start, float end, float value)
    {
        // Sets how far the back curve overshoots past start and end.
        float s = 1.70158f * 1.525f;
        end -= start;
        // Doubling splits the input into two halves; the second half is shifted to -1..0 so it
        // mirrors the first.
        value *= 2f;
        if (value < 1f)
            return end * 0.5f * (value * value * ((s + 1f) * value - s)) + start;
        value -= 2f;
        return end * 0.5f * (value * value * ((s + 1f) * value + s) + 2f) + start;
    }

    public static float easeInOutCirc(float start, float end, float value)
    {
        end -= start;
        value *= 2f;
        if (value < 1f)
            return -end * 0.5f * (Mathf.Sqrt(1f - value * value) - 1f) + start;
        value -= 2f;
        return end * 0.5f * (Mathf.Sqrt(1f - value * value) + 1f) + start;
    }
}
