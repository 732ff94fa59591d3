/*
 * While UIRoulette.rolling is set, it resets this object's world rotation after the frame's
 * updates.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LookDown : MonoBehaviour
{

    private void LateUpdate()
    {
        if(UIRoulette.rolling)
        {
            transform.rotation = Quaternion.Euler(Vector3.zero);
        }
    }

}
