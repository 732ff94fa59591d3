/*
 * Inventory slot for one item, set up by Init, that shows the item's icon. An unlocked item shows
 * its owned count; a locked one shows its required level. Only unlocked items can be dragged.
 * Dragging lifts the icon image out of the slot so it follows the pointer, and ending the drag
 * puts it back. Start and end of a drag are announced through UIEventManager's static recipe
 * callbacks.
 */
using Mimenia.SDK.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
    public class DragItemPrefab : GUIItem, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        protected Image image;

        [SerializeField]
        protected Text countText;

        [SerializeField]
        protected Text needLevelText;

        [SerializeField]
        GameObject background;

        /// <summary>
        /// -1 means Init has not run; ShowHint relies on this to do nothing.
        /// </summary>
        protected int myId = -1;

        protected EntityCategory category;

        protected RectTransform myCanvasTransform;

        protected Transform myTransform;

        protected Camera worldCamera;

        protected Vector2 pos;

        /// <summary>
        /// Set when a drag begins and cleared on pointer up; OnDrag moves the icon only while it is
        /// set.
        /// </summary>
        public bool isDrug;

        /// <summary>
        /// Set by Init from the level check; while false, OnBeginDrag ignores the drag.
        /// </summary>
        bool active = true;

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public int ItemId
        {
            get { return myId; }
        }

        /// <summary>
        /// Cached so OnEndDrag can move the image back under this slot.
        /// </summary>
        protected virtual void Awake()
        {
            myTransform = transform;
        }

        public void Init(int itemId, EntityCategory category)
        {
            myId = itemId;
            this.category = category;

            var data = ItemDatabase.instance[itemId];
            image.sprite = data.icon;

            // Example: an item of level 5 with the player at level 4 is locked. It is greyed,
            // shows "lv5" and hides its count.
            bool open = data.Level <= Player.Current.level;
            Active = open;
            Discolor(open);
            needLevelText.text = "lv" + data.Level;
            needLevelText.gameObject.SetActive(!open);
            countText.text = Player.Current.Items.ItemCount(itemId).ToString();
            countText.gameObject.SetActive(open);
        }

        public void ActiveBG(bool active)
        {
            background.SetActive(active);
        }

        protected void Discolor(bool active)
        {
            // Locked items are tinted mid-grey, and unlocked items use their original colours.
            image.color = active ? Color.white : new Color(0.5f, 0.5f, 0.5f);
        }

        protected void MaximazeIcon()
        {
            // Enlarges the icon by 20%; OnEndDrag resets the scale to one.
            image.transform.localScale = Vector3.one * 1.2f;
        }

        protected void ShowHint()
        {
            if (myId >= 0)
                UIHintInterface.ShowSowing(myId, null);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!Active)
                return;

            isDrug = true;
            // Moving the image up to the slot's parent and making it the last sibling draws it
            // over the neighbouring slots during the drag.
            image.transform.SetParent(myTransform.parent);
            image.transform.SetAsLastSibling();
            if (UIEventManager.onReciepeDragStart != null)
                UIEventManager.onReciepeDragStart(myId);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (isDrug)
                image.transform.position = Input.mousePosition;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            // Restores the image to the slot's centre and normal scale, then fires DragEnd before
            // AfterDragEnd.
            image.transform.SetParent(myTransform);
            image.transform.localPosition = Vector3.zero;
            image.transform.localScale = Vector3.one;

            if (UIEventManager.onReciepeDragEnd != null)
                UIEventManager.onReciepeDragEnd();
            if (UIEventManager.onReciepeAfterDragEnd != null)
                UIEventManager.onReciepeAfterDragEnd();
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            // Releasing the pointer stops the icon from following further OnDrag calls.
            isDrug = false;
        }
    }
}
