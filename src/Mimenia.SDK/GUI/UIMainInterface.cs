/*
 * Main HUD singleton that shows or hides its own GameObject whenever UIEventManager asks. It
 * subscribes in Awake and unsubscribes in OnDestroy. It also drives the special-offer button, its
 * sale label and its countdown text.
 */
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class UIMainInterface : MonoBehaviour
{
    public static UIMainInterface MainInterface;

    public Canvas myCanvas;

    public Button SpecialOfferButton;

    [SerializeField]
    Text offerSaleText;

    [SerializeField]
    Text offerTimeText;

    void Awake()
    {
        MainInterface = this;
        // Deactivating the object does not unsubscribe it, so the HUD can still be shown again
        // later.
        UIEventManager.needShowMainUI += ShowMainUI;
    }

    void OnDestroy()
    {
        UIEventManager.needShowMainUI -= ShowMainUI;
    }

    void ShowMainUI(bool show)
    {
        gameObject.SetActive(show);
    }

    public void RefreshOfferButton(bool visible, int salePercent)
    {
        SpecialOfferButton.gameObject.SetActive(visible);
        // Example: 30 becomes "-30%"; the text is updated even when the button is hidden.
        offerSaleText.text = string.Format("-{0}%", salePercent);
    }

    public void UpdateOfferTime(long secondsLeft)
    {
        // Example: 3725 seconds shows as "1h 02m".
        offerTimeText.text = Clocks.SecToTime(secondsLeft);
    }
}
