/*
 * A confirmation popup reached through a static Instance set in Awake. Init shows a localized
 * question and rewires both buttons so that each closes the window before the caller's callback
 * runs. Showing and hiding toggle the window's GameObject, and the shadow is a transparent
 * background.
 */
using UnityEngine;
using Mimenia.SDK.GUI;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIConfirmAction : WindowBase
{
    public static UIConfirmAction Instance;

    public Button CancelButton;

    public Button ConfirmButton;

    public Text Question;

    protected override void Awake()
    {
        Instance = this;

        base.Awake();
    }

    public void Init(UnityAction onConfirm, UnityAction onCancel = null, string questionTag = "")
    {
        Question.text = Language.Get(questionTag);

        // Clearing first stops callbacks from an earlier Init from firing again. Close is added
        // before onConfirm, so it runs first.
        ConfirmButton.onClick.RemoveAllListeners();
        ConfirmButton.onClick.AddListener(Close);
        ConfirmButton.onClick.AddListener(onConfirm);

        CancelButton.onClick.RemoveAllListeners();
        CancelButton.onClick.AddListener(Close);
        if (onCancel != null)
            CancelButton.onClick.AddListener(onCancel);
    }

    public override void OnShow()
    {
        Instance.gameObject.SetActive(true);
    }

    public override void OnHide()
    {
        Instance.gameObject.SetActive(false);
    }

    public override void ShowShadow()
    {
        WindowBackground.ShowTransparent(this);
    }
}
