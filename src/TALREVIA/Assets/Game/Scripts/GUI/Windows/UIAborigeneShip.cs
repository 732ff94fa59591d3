/*
 * Runs the trade window for Trader.Current: four export slots the player fills with goods to sell,
 * a list of import offers to buy, timers and a reroll. The slots live in exportItemArray. AddItem
 * fills them (UILoadGoods calls it through Instance), and Refresh checks them against the player's
 * stock. SendOrder hands the filled slots to Trader.Current.Sell and clears them if the sale
 * succeeds. Open checks the player's level and the trader's availability and opens
 * UISpeedUpAborigebe while the trader is away. OnShow wires the buttons, coroutines and inventory
 * event, and OnHide undoes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Plugins;

public class UIAborigeneShip : WindowBase
{

	/// <summary>
	/// Set in Awake; UILoadGoods reaches this window through it.
	/// </summary>
	public static UIAborigeneShip Instance;

	[SerializeField]
	private Button		 closeButton;
	[SerializeField]
	private GUIList	   itemsExport;
	[SerializeField]
	private Text		  timeExport;
	[SerializeField]
	private GameObject   textExport;
	[SerializeField]
	private GUIList	   itemsImport;
	[SerializeField]
	private Text		  timeImport;
	[SerializeField]
	private Button		sendOrder;
	[SerializeField]
	private Button		reRollItems;
	[SerializeField]
	private Item		  reRollPrice;

	[SerializeField] private SkeletonAnimation spine;
	[SerializeField] private List<string> idleAnimationStates;
	public float animDelay = 8;
	
	/// <summary>
	/// Each index matches a box in itemsExport, and null marks an empty slot.
	/// </summary>
	private Item[] exportItemArray = new Item[4];
	
	private void StartClickerAnim()
	{
		// This stops every coroutine on the window, including the import timer, so OnShow must
		// start that timer after calling this.
		StopAllCoroutines();
		if (spine != null) 
		{ 
			StartCoroutine(UpdateClickerAnimation(spine, idleAnimationStates)); 
		}
	}

	private IEnumerator UpdateClickerAnimation(SkeletonAnimation spine, List<string> idleAnimationStates)
	{
		// Loops until stopped: 2.5 s of the greeting animation, then animDelay seconds of the
		// standing one.
		while (true)
		{
			spine.AnimationName = "earth_hello";
			yield return new WaitForSeconds(2.5f);
			spine.AnimationName = "earth_stay";
			yield return new WaitForSeconds(animDelay);
		}
	}
	/// <summary>
	/// Builds a new list on each read, holding the filled slots in slot order with nulls skipped.
	/// </summary>
	private List<Item> exportItemList
	{
		get
		{
			List<Item> res = new List<Item>();
			foreach (var item in exportItemArray)
			{
				if (item != null)
					res.Add(item);
			}
			return res;
		}
	}

	private void SendOrder()
	{
		List<Item> itemList = exportItemList;
		
		// The slots are reset only when Sell reports success; otherwise they stay loaded for
		// another try.
		if ( Trader.Current.Sell( itemList, false ) )
		{
			Close();
			exportItemArray = new Item[4];
		}
	}

	private void TryReRoll()
	{
		// DoReRoll is passed as the Pay callback, and the trader's object is given as the
		// payment's gameObject.
		Payment.Pay( reRollPrice, 
			StatisticTag.TradingPostReRoll, 
			DoReRoll, 
			gameObject:Trader.Current.gameObject 
		);
	}

	private void DoReRoll()
	{
		Trader.Current.GenerateItems();
		Refresh();
	}
	
	public void AddItem(Item item, int index)
	{
		// A valid index overwrites that slot, and a null item clears it. Any other index, such as
		// UILoadGoods' default of -1, goes to the first empty slot. If every slot is full, the
		// item is dropped.
		if (exportItemArray.IsInRange(index))
		{
			exportItemArray[index] = item;
		}
		else
		{
			for (int i = 0; i < exportItemArray.Length; i++)
			{
				if (exportItemArray[i] == null)
				{
					exportItemArray[i] = item;
					break;
				}
			}
		}
		// Open runs the level and availability checks again and calls Refresh, so the new slot
		// appears.
		Open();
	}

	/// <summary>
	/// Example: two slots holding 5 and 3 of the same id return 8.
	/// </summary>
	public int ItemInListCount(Item pItem)
	{
		int res = 0;
		foreach (var loadItem in exportItemArray)
		{
			if (loadItem != null)
				if (pItem.id == loadItem.id)
				{
					res += (int)loadItem.Count;
				}
		}
		return res;
	}

	public override void Open()
	{
		// If the player's level is too low, the window shows the required level as floating text
		// and does not open.
		if (Player.Current.level < Trader.Current.Level)
		{
			SoaringText.instance.Init(Trader.Current.Level, 1f);
			return;
		}
		if (Trader.Current.IsAvailable)
		{
			Refresh();
			base.Open();
		}
		else
		{
			GUIManager.Instanse.OpenWindow<UISpeedUpAborigebe>();
		}
	}

	public IEnumerator RefreshImportTime()
	{
		WaitForSeconds sec = new WaitForSeconds(1f);
		while (true)
		{
			DateTime now = DateTime.Now;
			// Shows the closest restock hour, updated once per second.
			int hour = Clocks.GetClosestHour(Trader.Current.RestockHours);
			timeImport.text = Clocks.HourToString(hour);
			yield return sec;
		}
		
	}
	private void Refresh()
	{
		//Проверяем и заполняем экспортные коробки

		List<Item> reward = Trader.Current.Reward;
		int j = 0;
		// Pending rewards fill the first j boxes as coins, so the slot loop starts at j and does
		// not overwrite them.
		if (reward != null && reward.Count > 0)
		{
			foreach (Item item in reward)
			{
				AborigeneBox box = (AborigeneBox)itemsExport.getElement(j, true);
				box.ShowCoin(item);
				j++;
			}
		}
		for (int i = j; i < exportItemArray.Length; i++)
		{
			int id = exportItemArray[i] == null ? -1 : exportItemArray[i].id;
			// An empty slot has id -1, so the id > 0 test gives it a stock count of 0.
			int count = id > 0 ? Player.Current.Items.ItemCount(id) : 0;
			
			AborigeneBox box = (AborigeneBox)itemsExport.getElement(i, true);
			
			// A slot is cleared once the player no longer owns any of its item.
			if (exportItemArray[i] == null || count <= 0)
			{
				box.ShowEmpty();
				exportItemArray[i] = null;
			}
			else
			{
				// The slot is clamped to the stock: for example, 10 loaded but 6 owned becomes
				// Item(id, 6).
				if ((int)exportItemArray[i].Count > count)
				{
					exportItemArray[i] = new Item(id, count);
				}
				
				box.ShowItem(exportItemArray[i]);
			}
		}

		
		//Проверяем и заполняем импортные товары
		itemsImport.Clear(0);
		int ii = 0;
		foreach (Trader.ItemFlagged item in Trader.Current.Items)
		{
			SaleAborigeneBox box = (SaleAborigeneBox)itemsImport.getElement(ii, true);
			box.ShowItem(item);
			ii++;
		}

		//Устанавливаем таймер для экспорта
		float waitTime = Trader.Current.GetWaitTime(exportItemList);
		timeExport.text = Clocks.SecToTime(waitTime);
		textExport.SetActive(Trader.Current.CanDepart(exportItemList));
	}

	public override void OnShow()
	{
		closeButton.onClick.AddListener( Close );
		sendOrder.onClick.AddListener( SendOrder );
		reRollItems.onClick.AddListener( TryReRoll );

		StartClickerAnim();
		Player.Current.Items.ItemsUpdatedEvent += ItemUpdate;

		//Включаем таймер перезарядки
		if (Trader.Current.IsAvailable)
		{
			// The restock timer runs only while the trader is available.
			StartCoroutine(RefreshImportTime());
		}
	}

	

	private void ItemUpdate(int pId, int removedCount, StatisticTag pStatisticTag)
	{
	// A negative removedCount means the player's stock of pId fell by that much. The matching
	// slots shrink from first to last. Example: slot 0 holds 3 and 5 are removed, so slot 0 is
	// cleared and 2 are still taken from later slots.
	if (removedCount < 0)
		{
			int needCount = -1 * removedCount;
			
			for (int i = 0; i < exportItemArray.Length; i++)
			{
				Item item = exportItemArray[i];
				if (item != null && item.id == pId && needCount > 0)
				{
					if ((int) item.Count > needCount)
					{
						int itemCount = (int)item.Count;
						Item newItem = new Item(item.id, itemCount - needCount);
						exportItemArray[i] = newItem;
						needCount -= itemCount;
					}
					else
					{
						needCount -= (int)item.Count;
						exportItemArray[i] = null;
					}
				}
			}
		}
	}
	
	public override void OnHide()
	{
		StopAllCoroutines();
		// The unsubscribe matches the subscription made in OnShow.
		Player.Current.Items.ItemsUpdatedEvent -= ItemUpdate;
		sendOrder.onClick.RemoveAllListeners();
		closeButton.onClick.RemoveAllListeners();
		reRollItems.onClick.RemoveAllListeners();
	}

	protected override void Awake()
	{
		Instance = this;
		base.Awake();
		
	}

	private void Start()
	{
		// Redraws an open window when the trader becomes available again.
		Trader.Current.OnAvailable += () => { if (IsOpened) Refresh(); };
	}
}
