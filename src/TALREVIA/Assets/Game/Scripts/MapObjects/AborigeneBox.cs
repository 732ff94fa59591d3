/*
 * Shows one export box of the trade window in one of three states: empty, loaded with goods, or
 * holding a coin reward. A click acts on that state. An empty box opens UIStorageInterface for
 * this box index. A coin item claims the reward through Trader.Current.GetReward and empties the
 * box. Any other item reopens UILoadGoods in edit mode for this box.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mimenia.SDK;
using Mimenia.SDK.Items;


public class AborigeneBox : GUIItem, IPointerClickHandler
{
	[SerializeField] private Text priceText;
	[SerializeField] private Text emptyText;
	[SerializeField] private Text itemCountText;
	[SerializeField] private Text gemPriceText;
	[SerializeField] private Image itemIcon;
	[SerializeField] private Image okIcon;
	[SerializeField] private Image boxIcon;
	[SerializeField] private Sprite[] boxSprite = new Sprite[2];

	/// <summary>
	/// null means the box is empty, and OnPointerClick relies on this.
	/// </summary>
	private Item _myItem = null;

	public void ShowEmpty()
	{
		priceText.transform.parent.gameObject.SetActive(false);
		gemPriceText.transform.parent.gameObject.SetActive(false);
		emptyText.enabled = true;
		itemIcon.enabled = false;
		boxIcon.sprite = boxSprite[0];
		okIcon.enabled = false;
		itemCountText.enabled = false;
		_myItem = null;
	}

	public void ShowItem(Item item)
	{
		priceText.transform.parent.gameObject.SetActive(true);
		// The estimate is 90% of basicPrice times the count, rounded, and at least 1 and at least
		// the count. Example: basicPrice 10 and count 3 show 27.
		priceText.text = Mathf.Max(1,Mathf.RoundToInt(item.Data.basicPrice * 0.9f * (int)item.Count),(int)item.Count).ToString();
		gemPriceText.transform.parent.gameObject.SetActive(false);
		emptyText.enabled = false;
		itemIcon.enabled = true;
		itemIcon.sprite = item.Data.icon;
		boxIcon.sprite = boxSprite[0];
		itemCountText.enabled = true;
		itemCountText.text = "x" + item.Count;
		_myItem = item;
	}

	public void ShowCoin(Item item)
	{
		priceText.transform.parent.gameObject.SetActive(true);
		priceText.text = Mathf.Max(1,Mathf.RoundToInt(item.Data.basicPrice * 0.9f * (int)item.Count),(int)item.Count).ToString();
		gemPriceText.transform.parent.gameObject.SetActive(false);
		emptyText.enabled = false;
		itemIcon.enabled = true;
		itemIcon.sprite = item.Data.icon;
		// The second box sprite and the check icon mark a reward waiting to be claimed.
		boxIcon.sprite = boxSprite[1];
		okIcon.enabled = true;
		itemCountText.enabled = false;
		_myItem = item;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (_myItem == null )
		{
			UIStorageInterface.Show(index);
		}
		else if (_myItem.id == Player.Current.Items.Coins.id)
		{
			Trader.Current.GetReward(_myItem);
			ShowEmpty();
		}
		else
		{
			UILoadGoods.Show(_myItem, index, true);
		}
	}
}
