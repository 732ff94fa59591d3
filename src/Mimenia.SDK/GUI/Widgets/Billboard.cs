/*
 * Each LateUpdate copies the game camera's rotation so the object faces the camera.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    void LateUpdate()
    {
        if (GameCamera.instance != null)
            transform.rotation = GameCamera.instance.transform.rotation;
    }
}
