/*
 * Orders window whose delete and take buttons are bound to their handlers once in Awake, before
 * WindowBase's own Awake runs.
 */
using Mimenia.SDK;
using Mimenia.SDK.Characters;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

public class UIOrders : WindowBase
{
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button deleteOderButton;
    [SerializeField]
    private Button takeOderButton;

    protected override void Awake()
    {
        // Added once per instance, so showing the window again doesn't stack listeners.
        deleteOderButton.onClick.AddListener(DeleteOder);
        takeOderButton.onClick.AddListener(TakeOder);
        base.Awake();
    }

    private void DeleteOder()
    {

    }

    private void TakeOder()
    {

    }

    private void CloseButtonClick()
    {
    }

    private void OnEnabled()
    {
    }

    private void OnDisable()
    {
    }
}
