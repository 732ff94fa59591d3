/*
 * Shows a fraction as the fill amount of the Image on the same object, clamping the value to the
 * range 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ExpSlider : MonoBehaviour
{
    public float value
    {
        set { GetComponent<Image>().fillAmount = Mathf.Clamp01(value); }
    }
}
