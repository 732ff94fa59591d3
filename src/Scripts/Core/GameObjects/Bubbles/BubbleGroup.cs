/*
 * Holds a set of bubbles that can be filtered by type, and after each frame rescales itself from
 * the camera zoom, keeping the Sign() of the parent's lossy scale, or of its own local scale when
 * it has no parent.
 */
using System.Collections.Generic;
using UnityEngine;



public class BubbleGroup : MonoBehaviour {
	// variables
    public Bubble[] bubbles;
	private Transform trans;
	// functions
    public void Hide(float _time = 0)
{
        Bubbles.Hide(this, _time);
    }

	void Awake()
{
		trans = transform;
    }

	public List<T> GetBubbles<T>() where T : Bubble
{
		List<T> _list = new List<T>();
		
		// Walks from the end, so the result is in reverse array order.
		for (int i = bubbles.Length - 1; i >= 0; --i)
{        
			T _b = bubbles[i] as T;
			if(_b != null) _list.Add(_b);
		}
		
		return _list;
    }
// events
	void LateUpdate()
{
		UpdateScale(GameCamera.instance.zoom);
    }
	// functions
	private void UpdateScale(float _zoom)
{
		// Zoom 0 or below gives scale 0.8; zoom 1 gives 0.8 + 1.4 = 2.2.
		_zoom = .8f + 1.4f*Mathf.Max(0, _zoom);
		trans.localScale = Vector3.Scale(new Vector3(_zoom,_zoom,_zoom), trans.parent!=null?trans.parent.lossyScale.Sign():trans.localScale.Sign());
    }
}
