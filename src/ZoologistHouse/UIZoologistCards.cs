/*
 * A zoologist card whose Active state is its frame's visibility. Clicking it asks the house window
 * to activate only the matching card.
 */
using Mimenia.SDK;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIZoologistCards:GUIItem,IPointerClickHandler
{
	public Image myImage;
	public Image ActiveFrame;
	public bool Active{
		get{
			return ActiveFrame.enabled;
		}
		set{
			ActiveFrame.enabled = value;
		}
	}
	public void Init(int i){
	}

	public void OnPointerClick(PointerEventData eventData){
		UIZoologistHouse.Instance.ResetZoologistHundler(this);
	}

}
