/*
 * Popup hint for an item or entity: Init opens the window, fills title, description and icon, and
 * places it beside the cursor. For items, a button closes all windows and shows where the item is
 * made or used. The hint attaches to the first open window without the Secondary flag and closes
 * along with it; OnHide detaches it. OnShow hides the body parts, so only what Init turns on is
 * visible.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UIItemHint : WindowBase, IPointerClickHandler
{
    #region Settings

    [SerializeField]
    protected Text descriptionText;
    [SerializeField]
    protected Button ShowButton;

    [SerializeField]
    protected Image bg;

    [SerializeField]
    protected Text titleText;
    [SerializeField]
    protected RectTransform hintTransform;
    [SerializeField]
    private Transform hintBG;

    [SerializeField]
    protected Image image;

    #endregion

    private WindowBase _owner;

    private Canvas _myCanvas;

    /// <summary>
    /// Moves the Close subscription from the old owner to the new one, so only the latest owner
    /// closes the hint; null just detaches.
    /// </summary>
    private WindowBase owner
    {
        get { return _owner; }
        set
        {
            if (_owner != null)
                _owner.OnThisClosed -= Close;
            _owner = value;
            if (_owner != null)
                _owner.OnThisClosed += Close;
        }
    }

    #region Initors

    internal void Init(Item myItem, ItemDescription.Type myType = ItemDescription.Type.info)
    {
        if (myItem == null)
            return;

        Init(myItem.Data, myType);
    }

    internal void Init(ItemData myItem, ItemDescription.Type myType = ItemDescription.Type.info)
    {
        if (myItem == null)
            return;

        // If Open leaves the window unopened, nothing is filled.
        this.Open();
        if (!IsOpened)
            return;

        titleText.enabled = true;
        titleText.text = myItem.name.CapitalLocalize();

        string description;
        Sprite icon;

        myItem.GetDecription(myType, out description, out icon);
        descriptionText.text = description;
        descriptionText.enabled = true;
        image.enabled = true;
        image.sprite = icon;
        bg.enabled = true;
        // Shown only when the camera's restriction flags lack UI.
        ShowButton.gameObject.SetActive((GameCamera.GetRestrictions() & GameCamera.Restrictions.UI) == 0);
        ShowButton.onClick.RemoveAllListeners();
        // The same button is reused on every Init, hence the listener reset first.
        ShowButton.onClick.AddListener(() => ShowItem(myItem, myType));

        OnInit();
    }

    internal void Init(EntityData entity)
    {
        if (entity == null)
            return;

        this.Open();
        if (!IsOpened)
            return;

        titleText.enabled = true;
        titleText.text = entity.name.CapitalLocalize();
        descriptionText.text = (entity.name + "_info").Localize();
        descriptionText.enabled = true;
        bg.enabled = true;
        image.enabled = false;
        ShowButton.gameObject.SetActive(false);
        OnInit();
    }
    #endregion

    private void OnInit()
    {
        // Owner is the first opened window without the Secondary flag.
        owner = Opened.Find(window => (window.Settings & WindowSettings.Secondary) == 0);

        transform.SetAsLastSibling();
        SetPosition();

        transform.position = hintTransform.localPosition;
    }

    private void ShowItem(ItemData item, ItemDescription.Type myType)
    {
        // All other windows close first; info_use then shows users of the item, and every other
        // type shows its producers.
        GUIManager.Instance.CloseAllWindows(false);
        Close();
        if (myType != ItemDescription.Type.info_use)
            item.ShowProducerDefault(Extensions.ProducerType.Everything);
        else
            item.ShowUserDefault();
    }

    private void Close(List<RaycastResult> _raycastResults, PointerEventData _pointerEventData)
    {
        if (_pointerEventData.eligibleForClick)
        {
            if (_pointerEventData.pointerPress == null || !_pointerEventData.pointerPress.transform.IsChildOf(transform))
                Close();
        }
    }

    public override void OnShow()
    {
        base.OnShow();

        descriptionText.enabled = false;
        bg.enabled = false;
        image.enabled = false;
        ShowButton.gameObject.SetActive(false);
    }

    public override void OnHide()
    {
        owner = null;

        base.OnHide();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Close();
    }

    protected override void Awake()
    {
        _myCanvas = UIMainInterface.MainInterface.myCanvas;
        base.Awake();
    }

    public void SetPosition()
    {
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_myCanvas.transform as RectTransform, Input.mousePosition, _myCanvas.worldCamera, out pos);

        // Thresholds are in canvas-local units: pos.x -300 (below -215) gives pivot -0.25, opening
        // the hint right of the cursor; pos.y 10 (below 20) gives 0.3, raising the hint higher
        // than 0.8 would.
        var percentX = pos.x < -215 ? -0.25f : 1.25f;
        var percentY = pos.y < 20 ? 0.3f : 0.8f;

        // Converted to world space only after the pivot thresholds are checked in local space.
        pos = _myCanvas.transform.TransformPoint(pos);

        hintTransform.pivot = new Vector2(percentX, percentY);
        hintTransform.transform.localPosition = pos;
    }
}
