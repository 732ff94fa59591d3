/*
 * A slot that shows its image for a positive card id and its empty text otherwise. It counts as
 * free while its image is hidden.
 */
using Mimenia.SDK;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIZoologistSlots:MonoBehaviour
{
	public Image myImage;
	public Text emptyText;
	public bool Free{
		get{
			return !myImage.enabled;
		}
	}

	public void Init( int cardId){
		myImage.enabled = cardId > 0;
		emptyText.enabled = cardId <= 0;
	}
}
