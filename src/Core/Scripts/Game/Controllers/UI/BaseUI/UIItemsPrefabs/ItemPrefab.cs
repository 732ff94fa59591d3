/*
 * Shows one item icon with a count label and opens the item hint window when clicked. Each Init
 * overload sets the icon from ItemDatabase. Some also fill the count label, and some record the
 * item id that OnPointerClick later uses to build the hint.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;
using UnityEngine.EventSystems;

public class ItemPrefab : GUIItem, IPointerClickHandler
{
    [SerializeField]
    protected Text countText;
    [SerializeField]
    protected Image image;
    [SerializeField]
    protected HintType HintType;

    /// <summary>
    /// -1 means no id recorded yet. The Init(int, string) overload leaves this value as it was.
    /// </summary>
    protected int myId = -1;
    
    public void Init(Mimenia.SDK.Items.Item item)
    {
        Init(item.id, (int)item.Count);
    }

    public virtual void Init(int id, int need)
    {
        myId = id;
        image.sprite = ItemDatabase.instance[id].icon;

        var count = Mimenia.SDK.Player.Current.Items.ItemCount(id);
        // The label turns white once the owned count reaches the needed amount. For example, 3
        // owned against 5 needed shows "3/5" in badColor.
        if (count >= need)
            countText.color = Color.white;
        else
            countText.color = badColor;
        countText.text = count + "/" + need;
    }

    public virtual void Init(int id, string count)
    {
        image.sprite = ItemDatabase.instance[id].icon;
        countText.text = count;
    }

    public void Init(int id)
    {
        image.sprite = ItemDatabase.instance[id].icon;
        myId = id;
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        var data = ItemDatabase.instance[myId];
        // Currency and None items, and a negative id, get no hint.
        if (myId < 0
            || data == null
            || data.category == Mimenia.SDK.Items.ItemCategory.Currency
            || data.category == Mimenia.SDK.Items.ItemCategory.None)
            return;
        // The hint is built with a count of 0. HintType Info selects the info description, and any
        // other value selects info_use.
        GUIManager.Instance.GetWindow<UIItemHint>().Init(new Mimenia.SDK.Items.Item(myId, 0), 
            HintType == HintType.Info ? ItemDescription.Type.info : ItemDescription.Type.info_use);
    }
}
