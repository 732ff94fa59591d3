using UnityEngine;
using UnityEngine.UI;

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
