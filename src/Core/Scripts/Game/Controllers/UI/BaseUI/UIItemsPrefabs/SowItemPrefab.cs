/*
 * Draggable icon for sowing and feeding panels, showing either a product with the player's count
 * of its resource or a basket. Pointer down caches the main interface canvas and its camera, which
 * OnDrag needs to convert the pointer position. OnBeginDrag lifts the image to the parent
 * transform and raises onReciepeDragStart with the product id. OnDrag moves the image and
 * refreshes the count. OnEndDrag resets the animation and label position before handing off to the
 * base class. A release that was not a drag shows the hint instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using UnityEngine.EventSystems;

public class SowItemPrefab : DragItemPrefab
{
    [SerializeField]
    protected Transform itemCountTransform;
    [SerializeField]
    protected Animation sowItemAnim;

    /// <summary>
    /// Resource item whose owned count is shown, while myId holds the product id sent with drag
    /// events.
    /// </summary>
    private int resId;


    public void Init(int id, int productId, EntityBase target, bool _active = true) // Инициализация spr для урожая и еды
    {
        // The element can come back from a pool, so the animation and image position from earlier
        // use are reset first.
        sowItemAnim.CrossFade("Stop", 0);
        image.transform.localPosition = Vector3.zero;
        category = target.EntityData.Category;
        myId = productId;
        resId = id;
        var resData = ItemDatabase.instance[id];
        image.sprite = ItemDatabase.instance[id].icon;
        var reciepe = resData.GetRecipe(target);
        // Farm recipes above the player's level are locked: the label shows "lv" plus the level,
        // the count is hidden and the item is made inactive.
        if (category == EntityCategory.Farm && resData.Level > Mimenia.SDK.Player.Current.level)
        {
            Active = false;
            needLevelText.text = "lv" + resData.Level;
            needLevelText.gameObject.SetActive(true);
            itemCountTransform.gameObject.SetActive(false);
            Discolor(false);
        }
        else
        {
            // The count label goes to the same fixed offset that OnEndDrag restores.
            itemCountTransform.localPosition = new Vector3(-39,30);
            var handyItem = Mimenia.SDK.Player.Current.Items.ItemCount(id);
            // On a farm, zero owned with IsAllSpent true shows "1" rather than "0".
            if (category == EntityCategory.Farm && handyItem == 0 && EntityFarm.IsAllSpent(resData))
            {
                countText.text = "1";
            }
            else
                countText.text = handyItem.ToString();
            countText.gameObject.SetActive(true);
            needLevelText.gameObject.SetActive(false);
            itemCountTransform.gameObject.SetActive(true);
            Active = _active;
            Discolor(_active);
        }
    }

    //Инициализация spr корзинок
    public void Init(Sprite basket, EntityCategory category, bool _active = true)
    {
        // Basket variant: no count, and myId is -1, so drag start sends -1 and skips the Play
        // animation.
        itemCountTransform.gameObject.SetActive(false);
        Discolor(_active);
        image.transform.localPosition = Vector3.zero;
        image.sprite = basket;
        this.category = category;
        myId = -1;
        needLevelText.gameObject.SetActive(false);
        Active = _active;
    }

    //Когда начинаем тягать объект
    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (Active)
        {
            // Only positive ids play the drag animation, so baskets never do.
            if (myId > 0)
                sowItemAnim.CrossFade("Play", 0);
            isDrug = true;
            // The image is moved under the prefab's parent and placed last so it draws above
            // sibling items while it follows the pointer.
            image.transform.SetParent(myTransform.parent);
            image.transform.SetAsLastSibling();
            // The event is raised only when something has subscribed to it.
            if(UIEventManager.onReciepeDragStart != null)
                UIEventManager.onReciepeDragStart(myId);
        }
    }

    //Когда заканчиваем тягать объект
    public override void OnEndDrag(PointerEventData eventData)
    {
        sowItemAnim.CrossFade("Stop", 0);
        itemCountTransform.localPosition = new Vector3(-39, 30);
        // The animation and label offset are reset before the base class finishes the drag.
        base.OnEndDrag(eventData);

    }

    //Когда тягаем объект
    public override void OnDrag(PointerEventData eventData)
    {
        if (Active)
        {
            // The count is recomputed every drag frame by resId, with the same farm "1" rule as
            // Init.
            var itemCount = Mimenia.SDK.Player.Current.Items.ItemCount(resId);
            if (category == EntityCategory.Farm && itemCount == 0 && EntityFarm.IsAllSpent(resId))
            {
                countText.text = "1";
            }
            else
                countText.text = itemCount.ToString();
            image.transform.SetAsLastSibling();//если перетаскиваемый объект в "мире"
            // The mouse position is turned into a canvas-local point using the camera cached in
            // OnPointerDown, then back to world space, so the image tracks the pointer.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
            myCanvasTransform, Input.mousePosition, worldCamera, out pos);
            image.transform.position = myCanvasTransform.TransformPoint(pos);
        }
    }

    /// <summary>
    /// Runs before any drag and caches the canvas rect and camera that OnDrag depends on.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        MaximazeIcon();
        var canvas = UIMainInterface.MainInterface.myCanvas;
        myCanvasTransform = canvas.transform as RectTransform;
        worldCamera = canvas.worldCamera;
    }

    //Когда кликают по объекту
    public override void OnPointerUp(PointerEventData eventData)
    {
        // A press that never started a drag counts as a click and shows the hint. isDrug is
        // cleared either way for the next press.
        if (!isDrug)
            ShowHint();

        isDrug = false;
    }

}
