/*
 * A quit dialog. Show takes the window from GUIManager, sets whether its banner is visible and
 * opens it; the close button is wired while the dialog is shown.
 */
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;

public class QuitWindow : WindowBase
{
    [SerializeField]
    Button closeButton;

    [SerializeField]
    GameObject banner;

    public static void Show(bool openBanner = true)
    {
        var window = GUIManager.Instanse.GetWindow<QuitWindow>();
        window.banner.SetActive(openBanner);
        window.Open();
    }

    public override void OnShow()
    {
        closeButton.onClick.AddListener(Close);
    }

    public override void OnHide()
    {
        // Removing the listeners on hide keeps repeated opens from stacking Close listeners.
        closeButton.onClick.RemoveAllListeners();
    }
}
