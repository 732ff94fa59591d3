/*
 * Base for pooled list rows: holds the row index that GUIList assigns and two highlight colours.
 */
using UnityEngine;

public class GUIItem : MonoBehaviour
{
    public int index { get; internal set; }

    protected Color badColor = new Color(1f, 0.3f, 0.3f);

    protected Color goodColor = new Color(0.4f, 1f, 0.4f);
}
