using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress bar: value 0..1 fills its image.
/// </summary>
[RequireComponent(typeof(Image))]
public class ExpSlider : MonoBehaviour
{
    float current;

    public float value
    {
        get { return current; }
        set
        {
            current = Mathf.Clamp01(value);
            GetComponent<Image>().fillAmount = current;
        }
    }
}
