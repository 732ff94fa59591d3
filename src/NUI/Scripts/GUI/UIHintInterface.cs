/*
 * Shows a single popup hint for an item, reached through the static ShowSowing and ShowDescription
 * methods via Instance. Each opens the window, then LoadData brings it to the front, places it
 * beside the cursor and, a frame later, runs a content coroutine that fills either the recipe view
 * or the description view. That coroutine ends in StartAnimation, which plays the show animation;
 * AnimatorFinish zeroes the hint's scale. While shown, any window closing closes the hint, and a
 * click on it shrinks the clicked icon back and closes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class UIHintInterface : WindowBase, IPointerClickHandler
{
    [SerializeField]
    private GUIList componentsItems;
    [SerializeField]
    private Text titleText;
    [SerializeField]
	private Text timeText;	
	[SerializeField]
	private Text descriptionText;	
	[SerializeField]
	private Text currentCountText;
	[SerializeField]
	private RectTransform hintTransform;
	[SerializeField]
	private Transform hintBG;

    /// <summary>
    /// Set in Awake; the static show methods go through it, so they need a hint that has already
    /// awoken.
    /// </summary>
    public static UIHintInterface Instance;

    private Canvas _myCanvas;

    private const string LocaleKey = "made_by";

	private IEnumerator ShowReciept (int id)
	{
		componentsItems.gameObject.SetActive (true);
		EntityData producer = EntityDatabase.instance.GetProducer(id);
		var countTextActive = producer != null && producer.Category == EntityCategory.Factory;
		if (countTextActive) 
		{
			currentCountText.transform.parent.gameObject.SetActive (true);
			currentCountText.text = Mimenia.SDK.Player.Current.Items.ItemCount (id).ToString ();
		}

        // producer may be null here and the returned recipe may also be null, which the title and
        // component code below allow for.
        ItemCraftData recipe = ItemDatabase.instance[id].GetRecipe(producer);

		if (producer != null) 
		{
			timeText.gameObject.SetActive (true);
			timeText.text = Clocks.SecToTime (recipe.Time);
		}

		yield return new WaitForEndOfFrame ();
		// A recipe yielding more than one item adds a second line: a count of 3 gives the name,
		// then "x3".
		titleText.text = recipe != null && recipe.Item.Count > 1 ? ItemDatabase.instance[id].name.CapitalLocalize() + "\r\nx" + recipe.Item.Count : ItemDatabase.instance[id].name.CapitalLocalize();



        var components = recipe != null ? recipe.Components : new List<Item>();
		var i = 0;
		// One ItemPrefab per component, taken from the list by running index; with no recipe the
		// list is empty and none are filled.
		foreach (var component in components) 
		{
			(componentsItems.getElement (i++, true) as ItemPrefab).Init (component);
		}
		StartAnimation ();
	}	

	private IEnumerator ShowDescription (int id, ItemDescription.Type type)
	{
		EntityData producer = EntityDatabase.instance.GetProducer(id);
        ItemCraftData recipe = ItemDatabase.instance[id].GetRecipe(producer);


        titleText.text = recipe != null && recipe.Item.Count > 1 ? ItemDatabase.instance[id].name.CapitalLocalize() + "\r\nx" + recipe.Item.Count : ItemDatabase.instance[id].name.CapitalLocalize();
		descriptionText.gameObject.SetActive (true);
        // With a producer the text is the localized made_by line naming it; otherwise the item's
        // own description of the given type.
        descriptionText.text =  producer != null ? Language.Get(LocaleKey, producer.name.CapitalLocalize()) :  ItemDatabase.instance[id].GetDecription(type);

		yield return new WaitForEndOfFrame ();
		if (producer != null) 
		{
			timeText.gameObject.SetActive (true);
			timeText.text = Clocks.SecToTime (recipe.Time);
		}

		StartAnimation ();
	}	
	#region Show methods
	private void StartAnimation()
	{
		// Stops every coroutine on this hint, including the one calling it, then plays the show
		// animation.
		StopAllCoroutines ();
		animator.enabled = true;
		BeforeShow ();
	}

	/// <summary>
	/// Brings the hint to the front and positions it from the mouse, then waits a frame before
	/// running the content coroutine.
	/// </summary>
	private IEnumerator LoadData (TweenScale scale, IEnumerator action)
	{
		gameObject.transform.SetAsLastSibling ();

		SetPosition (scale);

		gameObject.transform.position = hintTransform.localPosition;
		yield return new WaitForEndOfFrame ();

		StartCoroutine (action);
	}

	private void StartShowDescription(int id, TweenScale scale, ItemDescription.Type type)
	{
		this.Open ();
		StartCoroutine(LoadData(scale, ShowDescription(id, type)));
	}

	private void StartShowReciepe(int id, TweenScale scale)
	{
		this.Open ();
		StartCoroutine(LoadData(scale, ShowReciept(id)));
	}


	/// <summary>
	/// Recipe view: craft time, components and, for items made by a factory, the owned count.
	/// </summary>
	public static void ShowSowing(int id, TweenScale scale)
	{
        Instance.StartShowReciepe(id, scale);
    }

	public static void ShowDescription(int id, TweenScale scale, ItemDescription.Type type = ItemDescription.Type.info)
	{
        Instance.StartShowDescription(id, scale, type);
	}

    public override void OnShow()
    {
        Mimenia.SDK.GUI.GUIManager.OnWindowClosed += GuiManagerOnOnWindowClosed;
    }

    private void GuiManagerOnOnWindowClosed(WindowBase windowBase)
    {
        this.Close();
    }

    public override void OnHide()
    {
        Mimenia.SDK.GUI.GUIManager.OnWindowClosed -= GuiManagerOnOnWindowClosed;

        // Turns every optional section off so the next show displays only what its coroutine
        // switches on.
        componentsItems.gameObject.SetActive(false);
        descriptionText.gameObject.SetActive(false);
        currentCountText.transform.parent.gameObject.SetActive(false);
        timeText.gameObject.SetActive(false);
        componentsItems.Clear(false);
    }
    #endregion

    protected override void Awake()
    {
        Instance = this;
        Settings = WindowSettings.Popup;
        _myCanvas = UIMainInterface.MainInterface.myCanvas;
        base.Awake();
    }

    public override void AnimatorFinish()
    {
        animator.enabled = false;
        hintTransform.localScale = Vector3.zero;
        base.AnimatorFinish();
    }
    #region PointerClick
    private TweenScale _iconScaleTweener;
    /// <summary>
    /// Plays the stored icon tween from 1.3 back to 1 and forgets it, so it runs once per
    /// SetPosition.
    /// </summary>
    private void MinIcon()
    {
        if (_iconScaleTweener == null)
            return;

        _iconScaleTweener.to = Vector3.one;
        _iconScaleTweener.from = Vector3.one * 1.3f;
        _iconScaleTweener.ResetToBeginning();
        _iconScaleTweener.PlayForward();
        _iconScaleTweener = null;

    }
    public void SetPosition(TweenScale scale)
    {
        if (scale == null)
            return;
        _iconScaleTweener = scale;
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_myCanvas.transform as RectTransform, Input.mousePosition, _myCanvas.worldCamera, out pos);
        pos = _myCanvas.transform.TransformPoint(pos);

        var hintBGWidth = hintBG.GetComponent<RectTransform>().rect.width;
        var hintBGHeight = hintBG.GetComponent<RectTransform>().rect.height;

        float percentX;
        float percentY;

        // A pivot outside 0..1 puts the hint beside the cursor: with a 400-wide background and the
        // mouse at x 300 (under 340), the pivot is -0.25 and the hint opens to the right;
        // otherwise 1.25 opens it to the left.
        percentX = Input.mousePosition.x < hintBGWidth - 60 ? -0.25f : 1.25f;
        // Below background height plus 60, pivot y 0 places the hint above the cursor; higher up,
        // 0.8 hangs it mostly below.
        percentY = Input.mousePosition.y < hintBGHeight + 60 ? 0.0f : 0.8f;

        Debug.Log(percentX);
        hintTransform.pivot = new Vector2(percentX, percentY);

        hintTransform.transform.localPosition = pos;
    }

    public void OnPointerClick(PointerEventData eventData = null)
    {
        MinIcon();
        Close();
    }
    #endregion
}
