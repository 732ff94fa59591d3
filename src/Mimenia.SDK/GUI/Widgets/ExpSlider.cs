using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress bar: value 0..1 fills its image.
/// </summary>
[RequireComponent(typeof(Image))]
public class ExpSlider : MonoBehaviour
{
    public float value
    {
        set { GetComponent<Image>().fillAmount = Mathf.Clamp01(value); }
    }
}
