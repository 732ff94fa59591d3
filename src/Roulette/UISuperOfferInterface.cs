/*
 * A timed offer window. Show stores the offer and opens, OnShow wires the buttons and fills the
 * amount, prices and discount, and Update refreshes a countdown every half second. It closes when
 * SpecialOffers.offertime is reached. Buying passes the offer's good tag to IAPWrapper and closes
 * either way. BeforeClose clears the offer and listeners and calls Pump on the main interface's
 * special-offer button.
 */
using Mimenia.SDK.Extensions;
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class UISuperOfferInterface: WindowBase
{
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button buyNowButton;

    [SerializeField]
    private Text timeText;

    [SerializeField]
    private Text timeCountText;

    [SerializeField]
    private Text saleValueText;

    [SerializeField]
    private Text oldPrice;

    [SerializeField]
    private Text newPrice;

    [SerializeField]
    private Text salePercent;

    private OfferType myOffer;

    /// <summary>
    /// Starts negative so the first Update refreshes the countdown at once.
    /// </summary>
    private float _tm = -1f;

    private void BuyDiamondsNow()
    {
        if (myOffer != null && myOffer.myGood != null)
        {
            // The window closes below whether or not an offer was set.
            IAPWrapper.Purchase(myOffer.myGood.tag);
        }
        else
        {
            Debug.LogError("offer is null");
        }
        Close();
    }

    public void Show(OfferType pOffer)
    {
        myOffer = pOffer;
        Open();
    }

    /// <summary>
    /// Expects Show to have set myOffer with myGood and baseGood before Open.
    /// </summary>
    public override void OnShow()
    {
        buyNowButton.onClick.AddListener(BuyDiamondsNow);
        closeButton.onClick.AddListener(() => Close());

        //initialise
        saleValueText.text = myOffer.myGood.amount.ToString();
        oldPrice.text = myOffer.baseGood.price;
        newPrice.text = myOffer.myGood.price;
        // For example, sale 30 shows "-30%".
        salePercent.text = string.Format("-{0}%", myOffer.sale);

        base.OnShow();
    }

    protected override void BeforeClose()
    {
        // Removes the listeners OnShow added, so reopening doesn't stack handlers.
        myOffer = null;
        buyNowButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        UIMainInterface.MainInterface.SpecialOfferButton.GetComponent<EnhancedButton>().Pump();
        base.BeforeClose();
    }

    private void Update()
    {
        if (_tm > 0f)
        {
            _tm -= Time.deltaTime;
        }
        else
        {
            _tm = 0.5f;
            // For example, offertime 1000 and time 940 leave 60 for SecToTime. A zero or negative
            // gap is clamped to 0 and closes the window.
            long secondsLeft = SpecialOffers.offertime - Clocks.time;
            if (secondsLeft <= 0)
            {
                secondsLeft = 0L;
                Close();
                Debug.Log("<color=white>Offer</color> close window");
            }
            timeCountText.text = Clocks.SecToTime(secondsLeft);
        }
    }
}
