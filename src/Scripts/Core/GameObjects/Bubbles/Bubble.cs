/*
 * Base for map bubbles; SetRotation does nothing unless a subclass overrides it.
 */
using UnityEngine;


public class Bubble : MonoBehaviour {
	// functions
	public virtual void SetRotation(float _angleDegrees)
{
    }
}
