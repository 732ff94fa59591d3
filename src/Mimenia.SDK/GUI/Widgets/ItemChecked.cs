using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reward icon with a "done" check mark.
/// </summary>
public class ItemChecked : MonoBehaviour
{
    [SerializeField]
    Image icon;

    [SerializeField]
    GameObject checkMark;

    public void Init(Sprite sprite, bool done)
    {
        icon.sprite = sprite;
        checkMark.SetActive(done);
    }
}
