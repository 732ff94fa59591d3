/*
 * Shows an effect object for duration seconds each time Open is called, and hides it again
 * afterwards; the instance that woke last is reachable through the static Instance.
 */
using System.Collections;
using UnityEngine;

public class FestivalFireworks : MonoBehaviour
{
    public static FestivalFireworks Instance;

    [SerializeField]
    GameObject effect;

    [SerializeField]
    float duration = 5f;

    void Awake()
    {
        Instance = this;
        effect.SetActive(false);
    }

    public void Open()
    {
        // Stopping first restarts the timer, so a second Open while the effect plays keeps it
        // visible for a full duration instead of the first run hiding it early.
        StopAllCoroutines();
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        effect.SetActive(true);
        yield return new WaitForSeconds(duration);
        effect.SetActive(false);
    }
}
