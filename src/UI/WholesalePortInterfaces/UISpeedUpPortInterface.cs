/*
 * Window for paying to bring the boat back early. Open checks in order. Below the quest manager's
 * appear level it shows only floating level text. With no return time and no boat available it
 * shows the boat_comes message. With the boat available it gives the bonus or, if that fails,
 * opens UISkipBoat. Only otherwise does it open, list the BonusList items and start the timer.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class UISpeedUpPortInterface : WindowBase {

    [SerializeField]
	protected Button closeButton;

    [SerializeField]
	protected Button extendButton;

    [SerializeField]
    protected GroupLayoutPool nextOrders;

    [SerializeField]
    protected UIQuestTimer timer;

    private QuestManagerBoat _questManager;
    string localeKey = "boat_comes";

    protected override void Awake() {
        base.Awake();
        // Caches the quest manager of the player that is current at Awake.
        _questManager = Mimenia.SDK.Player.Current.BoatQuests;
    }
    void CloseWindow() {

        Close();

    }

    /// <summary>
    /// The price comes from the seconds left until ReturnTime. When it is positive, the boat is
    /// summoned in the bank-currency payment callback. The window closes either way.
    /// </summary>
    void SpeedUp() {
      int price = GamePricing.SpeedUpPrice(Mimenia.SDK.Player.Current.BoatQuests.ReturnTime - Clocks.time);
        if (price > 0)
            Payment.Pay(new Item(ItemDatabase.instance.bankCurrencyId, price), StatisticTag.STARTPORTSUMMON, () => {
                _questManager.SummonBoat(true);
            }, null, Mimenia.SDK.Player.Current.BoatQuests.gameObject);

		Close ();
	}

	public override void OnShow () {
		closeButton.onClick.AddListener (CloseWindow);
		extendButton.onClick.AddListener (SpeedUp);
	}
	public override void OnHide () {

		closeButton.onClick.RemoveAllListeners ();
		extendButton.onClick.RemoveAllListeners ();
	}
    void SetNextOrder() {
        nextOrders.Clear();
        var items = _questManager.BonusList;
        int i = 0;

        foreach (var item in items) {
            ItemPrefab element = nextOrders.getElement(i, true,true).GetComponent<ItemPrefab>();
            element.Init(item.id);
            i++;


        }


    }
    public override void Open() {



        int appearLevel = _questManager.appearLevel;
        if (Mimenia.SDK.Player.Current.level < appearLevel) {
            SoaringText.instance.Init(appearLevel,1);
            return;
        }
        if (_questManager.ReturnTime < 0 && !Boat.instance.available ) {
            
            SoaringText.instance.Init(Language.Get(localeKey));
            return;
        }

         if (Boat.instance.available) {
            if (!_questManager.GiveBonus())
                UISkipBoat.Show();
            return;
        }

        
        base.Open();
        SetNextOrder();
        timer.Active = true;

    }
    public static void Show() {

        GUIManager.Instanse.GetWindow<UISpeedUpPortInterface>().Open();
    }
	
}
