/*
 * Hint window for a quest objective or for a given item or entity id: Init opens it, then fills
 * the title, description and up to three icons in ItemsList. Items show their producer's icon and
 * a made_by line; entities show the icons of the first three recipes in their job queue. When
 * shown, it is placed beside the cursor and closes on any GUIManager window-closed event or on a
 * click on itself or its shadow button. OnHide removes those hooks and clears the list.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class UIQuestHint : WindowBase, IPointerClickHandler
{
    [SerializeField]
    private Text titleText;
	[SerializeField]
	private Text descriptionText;
	public RectTransform hintTransform;
	public RectTransform hintBG;
	public Button hintShadow;

	public GUIList ItemsList;

	Canvas _myCanvas;

    private const string LocaleKey = "made_by";

	public override void OnHide ()
	{
		Mimenia.SDK.GUI.GUIManager.OnWindowClosed -= UIManager_OnWindowClosed;
		hintShadow.onClick.RemoveAllListeners ();
		hintShadow.transform.SetParent (transform);
		ItemsList.Clear ();

		base.OnHide ();
	}

	public override void OnShow ()
	{
		Mimenia.SDK.GUI.GUIManager.OnWindowClosed += UIManager_OnWindowClosed;
		// Wrapped in a lambda because onClick supplies no event argument.
		hintShadow.onClick.AddListener (()=>OnPointerClick());
		SetPosition ();
		base.OnShow ();
	}

    protected override void Awake()
    {
        _myCanvas = Mimenia.SDK.GUI.GUIManager.Instanse.Canvas;
        base.Awake();
    }

    private void UIManager_OnWindowClosed(WindowBase obj)
	{
		Close ();
	}	

	public void OnPointerClick (PointerEventData eventData = null)
	{
		Close ();
	}

    public void SetPosition()
    {
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_myCanvas.transform as RectTransform, Input.mousePosition, _myCanvas.worldCamera, out pos);
        pos = _myCanvas.transform.TransformPoint(pos);

        var hintBGWidth = hintBG.rect.width;
       

        // With a 300-wide background, a mouse x under 340 sets pivot x -0.25 so the hint opens
        // right of the cursor; otherwise 1.25 opens it to the left, centred vertically.
        if (Input.mousePosition.x < hintBGWidth + 40)
        {
           hintTransform.pivot= new Vector2(-0.25f, 0.5f);
        }
        else
        {
            hintTransform.pivot=new Vector2(1.25f, 0.5f);
        }
            hintTransform.transform.position=pos;
    }

    public void Init(QuestActions.Objective objective)
    {
        // The title stays hidden unless a branch below fills an item or entity; an unmatched
        // objective shows only the hint text.
        titleText.gameObject.SetActive(false);
        Open();
        if (objective.Owner is QuestLogicUseRecipe)
        {
            var logic = (QuestLogicUseRecipe)objective.Owner;
            InitItem(logic.Item.id);
        }
        else if (objective.Owner is QuestLogicBuild)
        {
            var logic = (QuestLogicBuild) objective.Owner;
            InitEntity(logic.Data.id);
        }
        else if (objective.Owner is QuestLogicUseClicker)
        {
            var logic = (QuestLogicUseClicker)objective.Owner;
            var types = logic.ClickerTypes;
            // Only the first clicker type is used, and only the first of its drop items is shown.
            var drop = ToolsDropper.GetAllDropItems(types.Get(0));
            if (drop != null && drop.Length > 0)
            {
                InitItem(drop[0].Data.id);
            }
           
        }

        // Overwrites any description set by the branches above; a null hint becomes empty text.
        descriptionText.text = objective.Hint ?? String.Empty;
    }

    public void Init(int id, bool isEntity)
    {
        Open();
        
        if (isEntity)
            InitEntity(id);
        else
            InitItem(id);
    }

    private void InitProducer(Sprite icon)
    {
        // The producer icon always goes in the first list slot.
        var itemSprite = (UIItemsSprite)ItemsList.getElement(0);
        itemSprite.Init(icon);
    }

    private void InitItem(int id)
    {
        titleText.gameObject.SetActive(true);
        var producer = EntityDatabase.instance.GetProducer(id);
        var recipe = ItemDatabase.instance[id].GetRecipe(producer);
        titleText.text = recipe != null && recipe.Item.Count > 1 ? ItemDatabase.instance[id].name.CapitalLocalize() + "\r\nx" + recipe.Item.Count : ItemDatabase.instance[id].name.CapitalLocalize();

        descriptionText.gameObject.SetActive(true);
        // With a producer the text is the localized made_by line naming it; otherwise it is the
        // item's info description.
        descriptionText.text = producer != null ? Language.Get(LocaleKey, producer.name.CapitalLocalize()) : ItemDatabase.instance[id].GetDecription(ItemDescription.Type.info);

        if (producer != null)
        {
            InitProducer(producer.icon);
        }
    }

    private void InitEntity(int id)
    {
        titleText.gameObject.SetActive(true);
        var entity = EntityDatabase.instance[id];

        titleText.text = entity.name.CapitalLocalize();
        descriptionText.gameObject.SetActive(true);
        descriptionText.text = (entity.name + "_info").Localize();
        
        var ownEntitySettings = entity.GetSettings<ComponentJobQueueSettings>();
        if (ownEntitySettings != null)
        {
            InitReciept(ownEntitySettings.RecipeList);
        }
    }

    private void InitReciept(List<ItemCraftData> recipes)
    {
        // Sorting happens before the first three are taken, so the sort order decides which icons
        // appear: five recipes show the first three after sorting.
        recipes.Sort();
        if (recipes != null && recipes.Count > 0)
        {
            var count = recipes.Count > 3 ? 3 : recipes.Count;
            for (int i = 0; i < count; i++)
            {
                var itemSprite = (UIItemsSprite)ItemsList.getElement(i);
                itemSprite.Init(ItemDatabase.instance[recipes[i].Item.id].icon);
            }
        }
    }
}
