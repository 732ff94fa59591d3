using UnityEngine;

/// <summary>
/// Turns a world sprite to face the game camera.
/// </summary>
public class Billboard : MonoBehaviour
{
    void LateUpdate()
    {
        if (GameCamera.instance != null)
            transform.rotation = GameCamera.instance.transform.rotation;
    }
}
