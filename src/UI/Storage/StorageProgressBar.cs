/*
 * Moves an arrow between local x positions min and max to show a fill ratio, and prints
 * "current/capacity".
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.Items;



public class StorageProgressBar : MonoBehaviour
{
	public GameObject arrow;
	public float min, max;
	float mProgress;
	[SerializeField]
	private Text count;
	float progressWidth;
	

	void Awake ()
	{
		progressWidth = max - min;
	}

	public void calcProgress (int current, int capacity)
	{
		progress = Mathf.Clamp (0, (float)current / (float)capacity, 1);
		count.text = current + "/" + capacity;
	}

	public float progress {

		get {



			return mProgress;
		}
		// Clamps the value to 0..1; a ratio of 0.5 with min 0 and max 200 puts the arrow at x 100.
		// Awake is called when the width is zero, so a set before Awake still has a width.
		set {
			if (progressWidth == 0)
				Awake ();
			mProgress = value > 1 ? 1 : value < 0 ? 0 : value;
		
			arrow.transform.localPosition = new Vector3 (mProgress * progressWidth + min, arrow.transform.localPosition.y);
		}
	}
	
}
