/*
 * Scales a GameObject from a start scale through a list of key scales, giving each key an equal
 * slice of the duration. Repeated Begin calls reuse the component already on the object, and the
 * tween switches itself off at the end.
 */
using UnityEngine;

public class TweenScaleMulti : MonoBehaviour
{
    float duration;

    Vector3 from;

    Vector3[] keys;

    float time;

    public static TweenScaleMulti Begin(GameObject go, float duration, Vector3 from, Vector3[] keys)
    {
        var tween = go.GetComponent<TweenScaleMulti>();
        if (tween == null)
            tween = go.AddComponent<TweenScaleMulti>();
        tween.duration = duration;
        tween.from = from;
        tween.keys = keys;
        tween.time = 0f;
        tween.enabled = true;
        go.transform.localScale = from;
        return tween;
    }

    void Update()
    {
        time += Time.deltaTime;
        // Once time reaches the duration, the scale is set exactly to the last key.
        if (time >= duration)
        {
            transform.localScale = keys[keys.Length - 1];
            enabled = false;
            return;
        }

        // With 2 keys over 1 second, time 0.25 gives step 0.5, halfway from the start scale to
        // keys[0]; time 0.75 gives step 1.5, halfway from keys[0] to keys[1].
        float step = time / duration * keys.Length;
        int key = (int)step;
        transform.localScale = Vector3.Lerp(key == 0 ? from : keys[key - 1], keys[key], step - key);
    }
}
