/*
 * A wheel sector that holds one prize item, whose icon and Polo.GetMuxCount value Init displays.
 * The static LastCollided tracks the sector whose collision ended most recently, and UIRoulette
 * reads it as the result.
 */
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

public class UIRouletteSector : MonoBehaviour
{
    public Image icon;

    public Text text;

    public static UIRouletteSector LastCollided;

    public Item myItem;

    /// <summary>
    /// Because the update happens on exit, the winner is the last sector whose contact ended.
    /// </summary>
    private void OnCollisionExit2D(Collision2D pCollision)
    {
        if (LastCollided!=null)
        {
            LastCollided.Colorize(Color.white);
        }
        LastCollided = this;
        Colorize(Color.green);
    }

    private void Colorize(Color pColor)
    {
    }

    public void Init(Item newItem)
    {
        myItem = newItem;
        icon.sprite = myItem.Data.icon;
        text.text = Mimenia.SDK.Plugins.Polo.GetMuxCount(myItem).ToString();
    }
}
