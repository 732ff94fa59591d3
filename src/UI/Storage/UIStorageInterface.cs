/*
 * Storage window that lists the player's items by category tab, with a capacity bar. Each
 * StorageCategory groups several ItemCategory values under one tab. Opening the window selects the
 * first tab, and a tab click rebuilds the tabs and refills the list. Cells are added one per step
 * by a coroutine, so the list fills in over about AnimationTime. The static _aborigeneBox is set
 * by Show and reset on hide, and tells StorageItem cells whether taps load goods into that box.
 */
using UnityEngine;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;





[System.Serializable]
public class StorageCategory {


   
    public string name;
    public Sprite icon;
   public List<ItemCategory> categoryList = new List<ItemCategory>();
    
}

public class UIStorageInterface : Mimenia.SDK.GUI.WindowBase {

   


   
    [SerializeField]
    private Button closeButton;

    [SerializeField]
	private Button extendButton;

	/// <summary>
	/// -1 means no box is being filled, and StorageItem ignores taps.
	/// </summary>
	public static int _aborigeneBox = -1;

    [SerializeField]
    private GUIList items;

    [SerializeField]
    private GroupLayoutPool tabs;
    

    [SerializeField]
    private StorageProgressBar progressBar;
    
	private static UIStorageInterface instance;

	public StorageCategory[] Categories;
    public Sprite[] tabImages;
    StorageCategory  currentCat;
    bool loadTabs;


	protected override void Awake() {
        instance = this;
        loadTabs = false;
		closeButton.onClick.AddListener (CloseWindow);
		extendButton.onClick.AddListener (ExtendStorage);
        base.Awake();


	}
    void CloseWindow()
    {

        Close();
        
    }
	
	void ExtendStorage(){
        Close();
        UIExtendStorageInterface.Show();
	}
	
	
    void OnTabClick(int pCatNo) {


        currentCat = Categories[pCatNo];
        fillTabs(pCatNo);
        fillItems();     
    
    }
	public void changeCategory(StorageCategory cat = null)
    {
		currentCat = cat ?? Categories[0];
		fillTabs(0);
		fillItems ();
	}
	/// <summary>
	/// The first call builds every tab with Init and sets loadTabs; later calls only Reset the
	/// selection. Skins: tabs 0 and 1 use images 0 and 1, the last tab uses image 2 and any tabs
	/// between use image 1. With 4 categories, tab 2 sees tabs_count 2 and gets 3-2=1, and tab 3
	/// gets 3-1=2.
	/// </summary>
	void fillTabs (int pTabNo = 0)
    {
        int tabs_count = Categories.Length;

        int i = 0;
         if (loadTabs) {
                      foreach (var categoryInfo in Categories) {

             
                 TabItem item = tabs.getElement(i, true,true).GetComponent<TabItem>();
                 item.Reset(i == pTabNo, -1);
                 i++;
             }

         }
         else {


            foreach (var categoryInfo in Categories) {

                int skin;
                if (i <2 )
                    skin = i;
                    
                else skin = tabs_count <= 2 ?  3-tabs_count : 2;

                TabItem item = tabs.getElement(i, true,true).GetComponent<TabItem>();
                item.Init(categoryInfo.icon, categoryInfo.name, tabImages[skin], i == pTabNo, i, OnTabClick);
                i++;
                tabs_count--;
                loadTabs = true;
            }
        }
	}
	/// <summary>
	/// Collects items from every ItemCategory of currentCat, clears the list and restarts the
	/// loading coroutine, so a quick tab switch cancels a half-built list.
	/// </summary>
	void fillItems ()
    {
		List<Item> purchases =  new List<Item>();
       
		foreach (var category in currentCat.categoryList) {
			purchases.AddRange(Mimenia.SDK.Player.Current.Items.GetItemTypesByCategory(category));
		}

		items.Clear(0);
		if(purchases!=null){
			StopAllCoroutines();
            StartCoroutine(LoadItemCoroutine(purchases));
		}
	}

    /// <summary>
    /// Items with a remaining count of zero or less get no cell, but index i still advances for
    /// them. Each step waits AnimationTime / (count * 10): 20 items with AnimationTime 1 wait 0.005
    /// s each.
    /// </summary>
    private IEnumerator LoadItemCoroutine(IList<Item> itemsArray) {
        int i = 0;
        while (i < itemsArray.Count) {

            Item item =  itemsArray[i];
            int count = (int)item.Count - UIAborigeneShip.Instance.ItemInListCount(item);
            if (count > 0)
                (items.getElement(i, true) as StorageItem).Init(item);


            i++;
            yield return new WaitForSeconds(AnimationTime / (itemsArray.Count *10));



        }

        StopAllCoroutines();
            
        
    }

    /// <summary>
    /// aborigeneBox picks the box that taps fill; the default -1 opens the window without tap
    /// loading.
    /// </summary>
    public static void Show(int aborigeneBox = -1)
    {
        _aborigeneBox = aborigeneBox;
        Mimenia.SDK.GUI.GUIManager.Instanse.GetWindow<UIStorageInterface>().Open();
    }

    void OnEnabled() {
		
	}
    
    void OnDisable()
    {
		
	}

	public override void OnShow() {

		progressBar.calcProgress (Mimenia.SDK.Player.Current.Items.totalCount (), Mimenia.SDK.Player.Current.Items.Size);
        changeCategory(null);
	}

	public override void OnHide() {
		items.Clear(0);
		_aborigeneBox = -1;
	}
}
