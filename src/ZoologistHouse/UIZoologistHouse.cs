/*
 * The zoologist exchange window holds a paged list of card ids, zoologist cards with one active,
 * and slots that take dragged cards. A drag start records the id, and the drag end puts it in the
 * first free slot. Exchange clears the slots and closes the window. SetList splits ids into pages
 * of itemOnPagesCount, and NextPage cycles through them, loading each page's cards one at a time
 * in a coroutine. OnShow subscribes the buttons and drag events and fills sample data through
 * Test; OnHide removes all of it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Orders;

public class UIZoologistHouse : WindowBase
{
	public Button CloseButton;
	public Button ExchangeButton;
	public UIZoologistSlots[] SlotsArray = new UIZoologistSlots[3];
	public GUIList MyCardsList;
	public GUIList ZoologistCardsList;
	public static UIZoologistHouse Instance;
	[SerializeField] Button nextPageButton;
	[SerializeField] Transform nextArrowImage;
	[SerializeField] GroupLayoutPool pagesIndicators;

	int currentPageNumber;

	List<UIZoologistCards> uiZoologistCards = new List<UIZoologistCards>();
	int currentId = -1;
	int itemOnPagesCount = 7;
	List<List<int>> recieptList = new List<List<int>>();

	public void ResetZoologistHundler(UIZoologistCards current){
		foreach (UIZoologistCards card in uiZoologistCards) {
			// Matches by index, so only cards sharing the clicked card's index show their frame.
			card.Active = card.index == current.index;
		}
	}

	public bool AddCards(int id){
		foreach (UIZoologistSlots slot in SlotsArray) {
			// Fills the first free slot in array order and returns false when every slot is taken.
			if(slot.Free){
				slot.Init (id);
				return true;
			}
		}
		return false;
	}

	void ClearSlots(){
		foreach (UIZoologistSlots slot in SlotsArray) {
			slot.Init (-1);
		}
	}

	void Exchange(){
		ClearSlots ();
		Close ();
	}

	void OnDragStart(int id){
		currentId = id;
	}

	void OnDragEnd(){
		AddCards (currentId);
		currentId = -1;
	}

	void NextPage(){
		currentPageNumber++;
		if (recieptList.Count > currentPageNumber) {
			ShowCurrentPageReciept ();
		} else {
			// Going past the last page wraps back to page 0.
			currentPageNumber = 0;
			ShowCurrentPageReciept ();
		}
		SetIndicatorsActive ();
	}

	private void ShowCurrentPageReciept()
	{
		MyCardsList.Clear(0);
		// Stops any page still loading, so two pages never fill the list at once.
		StopAllCoroutines();
		StartCoroutine(LoadItemCoroutine());
	}

	IEnumerator LoadItemCoroutine()
	{
		int i = 0;
		isLoading = true;
		Quaternion rotate = Quaternion.identity;
		while (i < recieptList[currentPageNumber].Count)
		{
			UIMyCardsItem mycard = (UIMyCardsItem)MyCardsList.getElement(i, true);
			// Passes the card's position on the page as the count it shows.
			mycard.Init(recieptList[currentPageNumber][i], i);
			mycard.transform.localRotation = rotate;
			i++;
			// Spreads AnimationTime over the page. For example, with 7 items each step waits a
			// seventh of it.
			yield return new WaitForSeconds(AnimationTime / recieptList[currentPageNumber].Count);
		}
		StopAllCoroutines();
	}

	private void SetIndicatorsActive()
	{
		pagesIndicators.Clear();
		// The arrow is mirrored on every page except the first.
		nextArrowImage.localScale = currentPageNumber == 0 ? Vector3.one : new Vector3(-1, 1, 1);

		for (int i = 0; i < recieptList.Count; i++)
		{
			var indicator = pagesIndicators.getElement(i, true, true).GetComponent<SpriteToggle>();
			indicator.active = i == currentPageNumber;
		}
	}

	void SetList(List<int> _reciept)
	{//копипаст
		recieptList.Clear();
		nextPageButton.transform.parent.gameObject.SetActive(true);
		int i = 0;
		var tmpList = new List<int>();
		foreach (var item in _reciept)
		{
			// Fills a page up to itemOnPagesCount, then starts a new one. For example, ten ids
			// with 7 per page give pages of 7 and 3.
			if (i < itemOnPagesCount)
			{
				i++;
				tmpList.Add(item);
			}
			else
			{
				recieptList.Add(new List<int>(tmpList));
				tmpList.Clear();
				tmpList.Add(item);
				i = 1;
			}
		}
		if (tmpList.Count > 0)
		{
			recieptList.Add(new List<int>(tmpList));
			tmpList.Clear();
		}
		SetIndicatorsActive();
		ShowCurrentPageReciept();
	}

	protected override void Awake ()
	{
		// Instance is set before base Awake runs so that cards can reach this window.
		Instance = this;
		base.Awake ();
	}

	void Test(){
		for (int i = 0; i < 5; i++) {
			var card = (UIZoologistCards)ZoologistCardsList.getElement (i, true);
			card.Init (i);
			uiZoologistCards.Add (card);
		}
		uiZoologistCards [2].Active = true;
		var t = new List<int>{ 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
		SetList (t);

	}

	public override void OnShow ()
	{
		CloseButton.onClick.AddListener (Close);
		ExchangeButton.onClick.AddListener (Exchange);
		nextPageButton.onClick.AddListener (NextPage);
		UIEventManager.onReciepeDragStart += OnDragStart;
		UIEventManager.onReciepeDragEnd += OnDragEnd;
		Test ();
		base.OnShow ();
	}

	public override void OnHide ()
	{
		CloseButton.onClick.RemoveAllListeners ();
		ExchangeButton.onClick.RemoveAllListeners ();
		nextPageButton.onClick.RemoveAllListeners ();
		MyCardsList.Clear (0);
		ZoologistCardsList.Clear (0);
		uiZoologistCards.Clear ();
		UIEventManager.onReciepeDragStart -= OnDragStart;
		UIEventManager.onReciepeDragEnd -= OnDragEnd;
		currentId = -1;
		base.OnHide ();
	}
}
