/*
 * Fills an item row with its icon and shows the check mark only when done is true.
 */
using UnityEngine;
using UnityEngine.UI;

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
