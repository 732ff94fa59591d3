/*
 * A storage grid cell showing an item's icon and its count minus the copies already listed in
 * UIAborigeneShip. While UIStorageInterface has a box selected, a tap opens UILoadGoods for this
 * item and that box.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Mimenia.SDK.Items;
using UnityEngine.UI;

public class StorageItem : GUIItem, IPointerDownHandler , IPointerUpHandler
{

    [SerializeField]
    private Image image;
    [SerializeField]
    private Text count;
    Item _myItem;
    Vector2 clickPoint = Vector2.zero;
    public void Init(Item item)
    {
    ItemData Data = ItemDatabase.instance[item.id];
       _myItem = item; 
		image.sprite = Data.icon;
		int counter = (int)item.Count -  UIAborigeneShip.Instance.ItemInListCount(item);
		count.text = counter.ToString();

    }

   

    public void OnPointerDown(PointerEventData eventData)
    {
        if (UIStorageInterface._aborigeneBox > -1)
            clickPoint = eventData.position;
        

    }

    /// <summary>
    /// A press and a release less than 5 pixels apart count as a tap, so a drag does not open the
    /// window.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (UIStorageInterface._aborigeneBox > -1)
        if (Vector2.Distance(clickPoint, eventData.position) < 5)
            UILoadGoods.Show(_myItem, UIStorageInterface._aborigeneBox, false);
    }
}
