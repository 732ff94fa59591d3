/*
 * Briefly pulses the object's scale up and back over pumpTime seconds.
 */
using System.Collections;
using UnityEngine;

public class EnhancedButton : MonoBehaviour
{
    [SerializeField]
    float pumpTime = 0.3f;

    public void Pump()
    {
        // Coroutines cannot start on an inactive object, so the call is skipped.
        if (!isActiveAndEnabled)
            return;

        StopAllCoroutines();
        StartCoroutine(PumpRoutine());
    }

    IEnumerator PumpRoutine()
    {
        for (float time = 0f; time < pumpTime; time += Time.deltaTime)
        {
            // The scale peaks at 1.2 halfway through; for example, with pumpTime 0.3 the peak
            // comes at 0.15s.
            transform.localScale = Vector3.one * (1f + 0.2f * Mathf.Sin(Mathf.PI * time / pumpTime));
            yield return null;
        }
        // Ends at exactly scale one, whatever the last frame's time was.
        transform.localScale = Vector3.one;
    }
}
