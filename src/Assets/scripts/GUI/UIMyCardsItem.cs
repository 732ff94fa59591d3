/*
 * A draggable card that stores an id and shows a count. Its background is hidden while it is
 * dragged and comes back when the drag ends.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIMyCardsItem:DragItemPrefab
{
	public void Init(int id, int count){
		myId = id;
		countText.text = count.ToString();

	}
	public override void OnBeginDrag( PointerEventData eventData ){
		ActiveBG(false);
		base.OnBeginDrag(eventData);
	}
	
	public override void OnEndDrag( PointerEventData eventData ){
		ActiveBG(true);
		base.OnEndDrag(eventData);
	}
}
