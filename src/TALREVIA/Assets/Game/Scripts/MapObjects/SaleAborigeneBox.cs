/*
 * Shows one import offer of the trade window with its buy price, or a grayed sold-out box once
 * bought. Clicking an offer calls Trader.Current.Buy and switches to the sold-out look if it
 * succeeds; clicking an empty box does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mimenia.SDK;

public class SaleAborigeneBox : GUIItem, IPointerClickHandler
{
	[SerializeField] private Text priceText;
	[SerializeField] private Text itemCountText;
	[SerializeField] private Image itemIcon;
	[SerializeField] private Image okIcon;
	[SerializeField] private Image boxIcon;
	[SerializeField] private Sprite[] boxSprite = new Sprite[2];

	private Trader.ItemFlagged _myItem = null;

	public void ShowEmpty(Sprite itemSprite)
	{
		priceText.transform.parent.gameObject.SetActive(false);
		itemIcon.sprite = itemSprite;
		// The grayscale material marks a sold-out item; ShowItem resets it to null.
		itemIcon.material = Materials.Get(MaterialType.Grayscale);
		boxIcon.sprite = boxSprite[0];
		okIcon.enabled = true;
		itemCountText.enabled = false;
		// Clearing the item makes later clicks do nothing.
		_myItem = null;
	}

	public void ShowItem(Trader.ItemFlagged item)
	{
		if (item.IsBought)
		{
			ShowEmpty(item.Data.icon);
			return;
		}
		priceText.transform.parent.gameObject.SetActive(true);
		priceText.text = Trader.Current.GetBuyPrice(item).Count.ToString();
		itemIcon.material = null;
		itemIcon.sprite = item.Data.icon;
		boxIcon.sprite = boxSprite[1];
		okIcon.enabled = false;
		_myItem = item;

		itemCountText.enabled = true;
		itemCountText.text = "x" + item.Count;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (_myItem == null)
			return;
		if ( Trader.Current.Buy( _myItem, false, Trader.Current.gameObject ) )
		{
			ShowEmpty(_myItem.Data.icon);
		}
	}
}
