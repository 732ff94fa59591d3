/*
 * Shows its GameObject only while UIEventManager reports the main UI as shown, and unsubscribes on
 * destroy.
 */
using UnityEngine;

public class BubbleNode : MonoBehaviour {

    void Awake()
{
		UIEventManager.needShowMainUI += HideStuff;
		if(UIEventManager.IsUIHidden) HideStuff(false);
    }
	void OnDestroy ()
{
		UIEventManager.needShowMainUI -= HideStuff;
	}

	private void HideStuff(bool _b)
{
		gameObject.SetActive(_b);
    }
}
