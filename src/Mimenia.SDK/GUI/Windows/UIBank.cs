/*
 * A bank window that ShowGem opens through GUIManager. Its close button calls Close while the
 * window is shown and is cleared on hide.
 */
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;

public class UIBank : WindowBase
{
    [SerializeField]
    Button closeButton;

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
