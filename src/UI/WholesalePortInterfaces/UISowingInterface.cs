/*
 * Sowing window built on SowOrHarwestInterface that shows the target's recipes as SowItemPrefab
 * cells. Recipes are sorted and cut after the first one above the player's level. Up to five are
 * placed at once; more are split into pages of five that a next button cycles through, with
 * toggles marking the current page. A coroutine fills each page one recipe per step. Once a list
 * is placed, OnAllItemsLoad fires and isLoading is cleared.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine.UI;

public class UISowingInterface : SowOrHarwestInterface {

    public static event Action OnAllItemsLoad;
    [SerializeField]
    private Button nextPageButton;
    [SerializeField]
    private Transform nextArrowImage;
    [SerializeField]
    private GroupLayoutPool pagesIndicators;
    int currentPageNumber = 0;
    /// <summary>
    /// Pages of recipe item ids, each at most itemOnPagesCount long.
    /// </summary>
    List<List<int>> recieptList = new List<List<int>>();
    int itemOnPagesCount = 5;

    /// <summary>
    /// Advances one page and wraps after the last: with 3 pages, page 2 goes to page 0.
    /// </summary>
    void NextPage() {

        currentPageNumber++;
        if (recieptList.Count > currentPageNumber) {

            ShowCurrentPageReciept();

        }
        else {
            currentPageNumber = 0;
            ShowCurrentPageReciept();
        }
        SetIndicatorsActive();
       
    }

    void ShowCurrentPageReciept() {
        getRecieptItems.Clear();
        SetAxis(recieptList[currentPageNumber].Count > 2);
        StopAllCoroutines();
        StartCoroutine(LoadItemCoroutine());
    }


    /// <summary>
    /// One recipe per step, and every component of recipe i uses element index i. The wait is
    /// AnimationTime divided by the page size, so 5 recipes with AnimationTime 0.5 wait 0.1 s each.
    /// </summary>
    private IEnumerator LoadItemCoroutine() {
        var i = 0;
        isLoading = true;
        while (i < recieptList[currentPageNumber].Count) {
            ItemCraftData reciepe = ItemDatabase.instance[recieptList[currentPageNumber][i]].GetRecipe(target);
            List<Item> components = reciepe.Components;

            foreach (var component in components) {
                SowItemPrefab sowObj = getRecieptItems.getElement(i, true, true).GetComponent<SowItemPrefab>();
                sowObj.transform.localRotation = new Quaternion(0, 0, 0, 0);
                sowObj.Init(component.id, recieptList[currentPageNumber][i], target, true);
            
            }
          
            i++;
           

            yield return new WaitForSeconds(AnimationTime / recieptList[currentPageNumber].Count);




        }

        StopAllCoroutines();
        LoadAllItems();
    }

    void LoadAllItems() {
        StopAllCoroutines();
        OnAllItemsLoad.Execute();
        isLoading = false;
    }


    /// <summary>
    /// The arrow is unmirrored on the first page and mirrored on the others; one toggle per page,
    /// with only the current one on.
    /// </summary>
    void SetIndicatorsActive() {
        pagesIndicators.Clear();
        nextArrowImage.localScale = currentPageNumber == 0 ? Vector3.one : new Vector3(-1,1,1);
       
        for (int i = 0; i < recieptList.Count; i++) {

            SpriteToggle indicator = pagesIndicators.getElement(i, true, true).GetComponent<SpriteToggle>();
            indicator.active = (i == currentPageNumber);

         


        }



    }

    /// <summary>
    /// Chunks recipes into pages of itemOnPagesCount, so 12 recipes give pages of 5, 5 and 2. Each
    /// page is copied before pageItems is reused.
    /// </summary>
    private void SetList(List<ItemCraftData> _reciept)
    {
        recieptList.Clear();
        _reciept.Sort();
        nextPageButton.transform.parent.gameObject.SetActive(true);
        int itCount = 0;

        List<int> pageItems = new List<int>();
        foreach (var itemCraftData in _reciept) {
            
            if (itCount < itemOnPagesCount) {

                itCount++;

                pageItems.Add(itemCraftData.Item.id);


            }
            else {
                recieptList.Add( new List<int>(pageItems));
                pageItems.Clear();
                pageItems.Add(itemCraftData.Item.id);
                itCount = 1;
            }

        }
        if (pageItems.Count > 0) {
            recieptList.Add( new List<int>(pageItems));
            pageItems.Clear();
        }
        SetIndicatorsActive();
        ShowCurrentPageReciept();
        
    }

   

    protected override void HidePanelAndItems() {
        nextPageButton.transform.parent.gameObject.SetActive(false);
        base.HidePanelAndItems();
    }

    /// <summary>
    /// Keeps recipes in list order up to and including the first one whose Level is above the
    /// player's level. With levels 1, 3, 5, 7 and player level 4 it keeps 1, 3 and 5.
    /// </summary>
    List<ItemCraftData> CheckLevelReciept(List<ItemCraftData> _reciept) {
        List<ItemCraftData> cheackedRecipes = new List<ItemCraftData>(_reciept.Count);
        foreach (var recipe in _reciept) {
            cheackedRecipes.Add(recipe);
            if (recipe.Level > Mimenia.SDK.Player.Current.level) {
                return cheackedRecipes;

            }



        }
        return cheackedRecipes;

    }

    /// <summary>
    /// Five or fewer recipes are placed at once without paging or the coroutine, with element
    /// indexes starting at 1. Longer lists go through SetList, whose page coroutine raises
    /// OnAllItemsLoad later.
    /// </summary>
    protected override void InitReciept(List<ItemCraftData> _reciept) {

        _reciept.Sort();
        getRecieptItems.Clear();
        _reciept = CheckLevelReciept(_reciept);
        if (_reciept.Count <= itemOnPagesCount) {
            SetAxis(_reciept.Count > 2 );

            int i = 1;
            foreach (var itemCraftData in _reciept) {



                List<Item> components = itemCraftData.Components;

                foreach (var component in components) {
                    SowItemPrefab sowObj = getRecieptItems.getElement(i, true, true).GetComponent<SowItemPrefab>();
                    sowObj.transform.localRotation = new Quaternion(0, 0, 0, 0);
                    sowObj.Init(component.id, itemCraftData.Item.id, target, true);

                }

                i++;
            }
            nextPageButton.transform.parent.gameObject.SetActive(false);
           
            LoadAllItems();
        }

        else {
           SetList(_reciept);
        }



    }

    
    /// <summary>
    /// A job that has a drop sets the collector image, and a job with no current job supplies the
    /// recipe list and shows the panel. The next-page container is shown only when a recipe list is
    /// set.
    /// </summary>
    protected override void SetUIInfo(ref FeedUIResult _info) {
        bool harvestIsActive = false;
        bool recipeListActive = false;
        foreach (var job in targetJobs) {

            if (job.GotDrop()) {
                recipeListActive = true;



            }
            else if (job.GetCurrentJob() == null) {
                harvestIsActive = true;

            }





        }



        if (recipeListActive) {

            _info.HarvestSprite = targetJob.Settings.CollectorImage;
        }
        if (harvestIsActive) {

            _info.Receipes = targetJob.Settings.RecipeList;
        }
        _info.ProgressbarTarget = null;
        nextPageButton.transform.parent.gameObject.SetActive(_info.Receipes != null);
   
        ShowPanel(harvestIsActive);

    }



    public static void Show(EntityBase entity) {

        GUIManager.Instanse.GetWindow<UISowingInterface>().Open();
        UISowingInterface.CurrentFeedWindow.Init(entity);

    }
    public override void OnShow() {
        nextPageButton.onClick.AddListener(NextPage);
        base.OnShow();
    }

    public override void OnHide() {
        nextPageButton.onClick.RemoveAllListeners();
        base.OnHide();

    }
}
