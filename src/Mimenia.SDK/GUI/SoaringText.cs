/*
 * Singleton label that shows one message for lifeTime seconds. Each Init restarts the timer, so a
 * newer message replaces the current one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SoaringText : MonoBehaviour
{
    public static SoaringText instance;

    [SerializeField]
    Text text;

    [SerializeField]
    float lifeTime = 2f;

    void Awake()
    {
        instance = this;
        text.gameObject.SetActive(false);
    }

    public void Init(string message)
    {
        // Stopping the earlier coroutine keeps its hide timer from cutting the new message short.
        StopAllCoroutines();
        StartCoroutine(Soar(message, 0f));
    }

    public void Init(int level, float delay = 0)
    {
        StopAllCoroutines();
        // Shows the localized "need_level" text with the level filled in, after an optional delay.
        StartCoroutine(Soar(Language.Get("need_level", level.ToString()), delay));
    }

    public void Hide()
    {
        StopAllCoroutines();
        text.gameObject.SetActive(false);
    }

    /// <summary>
    /// The label stays hidden during the delay, then shows the message for lifeTime seconds.
    /// </summary>
    IEnumerator Soar(string message, float delay)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        text.text = message;
        text.gameObject.SetActive(true);
        yield return new WaitForSeconds(lifeTime);
        text.gameObject.SetActive(false);
    }
}
