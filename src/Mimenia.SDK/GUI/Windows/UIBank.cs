using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bank (shop) window.
/// </summary>
public class UIBank : WindowBase
{
    [SerializeField]
    Button closeButton;

    /// <summary>
    /// Opens the bank when gems are short.
    /// </summary>
    public static void ShowGem()
    {
        GUIManager.Instanse.GetWindow<UIBank>().Open();
    }

    public override void OnShow()
    {
        closeButton.onClick.AddListener(Close);
    }

    public override void OnHide()
    {
        closeButton.onClick.RemoveAllListeners();
    }
}
