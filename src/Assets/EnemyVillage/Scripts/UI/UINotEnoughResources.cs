/*
 * Window with close and buy buttons whose click handlers are attached once in Awake, before the
 * base window setup runs.
 */
using Mimenia.SDK;
using Mimenia.SDK.Characters;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

public class UINotEnoughResources : WindowBase
{
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button buyButton;

    protected override void Awake()
    {
        // Registering here rather than on show keeps one listener per button for the window's
        // lifetime.
        closeButton.onClick.AddListener(CloseButtonClick);
        buyButton.onClick.AddListener(BuyMissing);
        base.Awake();
    }

    private void CloseButtonClick()
    {

    }

    private void BuyMissing()
    {

    }

    private void OnEnabled()
    {
    }

    private void OnDisable()
    {
    }
}
