/*
 * Lets the player pick how much of one item to load into an export slot of UIAborigeneShip. The
 * static Show stores the target box and calls SetItem on the window instance. SetItem opens the
 * window if needed and caps the maximum at the trader's buy limit and the stock still free. Up and
 * Down move _currentCount between 0 and _currentMax and refresh the bar and sell price. SendOrder
 * passes the chosen amount to UIAborigeneShip.AddItem for the stored box, and the item button goes
 * back to UIStorageInterface for the same box.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tools;


public class UILoadGoods : WindowBase
{
	[SerializeField] private Button		sendOrder;
	[SerializeField] private Button		itemButton;
	[SerializeField] private Button		closeButton;
	[SerializeField] private Image		itemImage;
	[SerializeField] private Text		itemInStorageText;
	[SerializeField] private Text		itemForLoadText;
	[SerializeField] private Text		priceText;
	[SerializeField] private Button		upButton;
	[SerializeField] private Button		downButton;
	[SerializeField] private StorageProgressBar progressBar;
	
	/// <summary>
	/// Static so that Show can set it before SetItem runs. The default of -1 makes AddItem use the
	/// first empty slot.
	/// </summary>
	private static int		_aborigeneBox = -1;

	private Item	 _myItem;
	private int		_currentCount;
	private int		_currentMax;

	private void ResetItem()
	{
		UIStorageInterface.Show( _aborigeneBox );
	}

	private void SendOrder()
	{
		// Zero sends null, which clears the slot when the box index is valid.
		Item item = _currentCount > 0 ? new Item(_myItem.id, _currentCount) : null;
		UIAborigeneShip.Instance.AddItem( item, _aborigeneBox );
	}

	private void Up()
	{
		if (_currentCount < _currentMax)
		{
			_currentCount++;
			SetProgress();
		}
	}

	private void Down()
	{
		if (_currentCount > 0)
		{
			_currentCount--;
			SetProgress();
		}
	}

	private void SetProgress()
	{
		progressBar.calcProgress(_currentCount, _currentMax);
		// Shows the trader's sell price for the chosen count, or "0" when nothing is chosen.
		priceText.text = _currentCount > 0 ? Trader.Current.GetSellPrice(new Item(_myItem.id, _currentCount)).Count.ToString() : "0";
	}

	private void SetItem(Item myItem, bool reset)
	{
		if (!IsOpened)
			Open();
		_myItem = myItem;
		itemImage.sprite = myItem.Data.icon;
		
		_currentMax = Trader.Current.GetMaxBuyCount(myItem.Data);
		
		int loadedCount = UIAborigeneShip.Instance.ItemInListCount(myItem);
		
		// reset means editing a slot that is already loaded. The slot's own amount is removed from
		// loadedCount so it counts as available again. Example: 10 in stock and 4 loaded, 3 of
		// them in this slot, gives loadedCount 1, storage 9 and a maximum of at most 9.
		if (reset)
		{
			_currentCount = (int)myItem.Count;
			loadedCount -= _currentCount;
			itemInStorageText.text = (Player.Current.Items.ItemCount(myItem.id) - loadedCount).ToString();
			if (_currentMax > Player.Current.Items.ItemCount(myItem.id) - loadedCount)
			{
				_currentMax = Player.Current.Items.ItemCount(myItem.id) - loadedCount;
			}
			SetProgress();
		}
		else
		{
			// Without reset, myItem.Count is taken as the amount available, and the picker starts
			// at 1 when anything can be loaded.
			itemInStorageText.text = ((int)myItem.Count - loadedCount).ToString();
			if (_currentMax > (int)_myItem.Count - loadedCount)
			{
				_currentMax = (int)_myItem.Count - loadedCount;
			}
			_currentCount = _currentMax > 0 ? 1 : 0;
			SetProgress();
		}
	}

	public override void OnShow()
	{
		closeButton.onClick.AddListener( Close );
		sendOrder.onClick.AddListener( SendOrder );
		itemButton.onClick.AddListener( ResetItem );
		upButton.onClick.AddListener( Up );
		downButton.onClick.AddListener( Down );
	}

	public override void OnHide()
	{
		sendOrder.onClick.RemoveAllListeners();
		closeButton.onClick.RemoveAllListeners();
		itemButton.onClick.RemoveAllListeners();
		upButton.onClick.RemoveAllListeners();
		downButton.onClick.RemoveAllListeners();
	}

	public static void Show( Item myItem, int box, bool reset = false )
	{
		_aborigeneBox = box;
		GUIManager.Instanse.GetWindow<UILoadGoods>().SetItem(myItem, reset);
	}
}
