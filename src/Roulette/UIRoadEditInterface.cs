/*
 * A window with confirm and cancel buttons and a payment label filled by UpdateText. Its static
 * Instance is set in Awake, and Init wires the two callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;
using UnityEngine.Events;

public class UIRoadEditInterface : WindowBase
{
    public static UIRoadEditInterface Instance;

    public Button CancelButton;

    public Button ConfirmButton;

    public Text PaymentText;

    protected override void Awake()
    {
        Instance = this;

        base.Awake();
    }

    public void Init(UnityAction onConfirm, UnityAction onCancel)
    {
        // Replacing the listeners keeps an earlier Init's callbacks from firing again. Neither
        // button closes the window here, so the callbacks must do it if needed.
        ConfirmButton.onClick.RemoveAllListeners();
        ConfirmButton.onClick.AddListener(onConfirm);

        CancelButton.onClick.RemoveAllListeners();
        CancelButton.onClick.AddListener(onCancel);
    }

    public override void OnShow()
    {
        Instance.gameObject.SetActive(true);
    }

    public void UpdateText(int payment)
    {
        PaymentText.text = payment.ToString();
    }

    public override void ShowShadow()
    {
        WindowBackground.ShowTransparent(this);
    }
}
