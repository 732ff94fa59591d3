/*
 * Window for buying more storage space. It shows the current fill against capacity, the next size,
 * and each item the upgrade costs as a BuyItemPrefab. Pressing extend closes the window and tries
 * the upgrade on the player's storage entity. On success the storage window reopens; otherwise
 * Payment.PurchaseShortage is called with the upgrade price and ExtendStorage as its callback.
 */
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.UI;

public class UIExtendStorageInterface : WindowBase
{





    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button extendButton;

    [SerializeField]
    private StorageProgressBar progressBar;
    [SerializeField]
    private Text text;
   
    [SerializeField]
	private GroupLayoutPool items;
	GameObject _storage;
	const string locale_key = "increase_space";
    /// <summary>
    /// Cached view object of the player's EntityStorage. It is looked up again when the cache is
    /// null or inactive, cleared in OnDisable, and null if the player has no storage entity.
    /// </summary>
    GameObject storage {
        get {
            if (_storage == null || !_storage.activeSelf) {
                var entityStorage = Mimenia.SDK.Player.Current.Entities.GetEntity<EntityStorage>();
                _storage = (entityStorage == null) ? null : entityStorage.ViewGameObject;
            }
            return _storage;
        }
    }
protected override void Awake() {
        closeButton.onClick.AddListener(CloseWindow);
        extendButton.onClick.AddListener(ExtendStorageButton);
        base.Awake();
    }
    void CloseWindow()
    {

        Close();
        
    }
	void ExtendStorageButton(){
        Close();
        ExtendStorage();
		
	}
	
	void ExtendStorage(){
        if (Mimenia.SDK.Player.Current.Items.TryUpgrade(storage))
            UIStorageInterface.Show();
        else Payment.PurchaseShortage(Mimenia.SDK.Player.Current.Items.UpgradePrice(), StatisticTag.STORAGEEXTEND, ExtendStorage, null, storage);
	}
    
    public static void Show()
    {
       
        Mimenia.SDK.GUI.GUIManager.Instanse.GetWindow<UIExtendStorageInterface>().Open();
    }
    public void init(){

		
		
	}
    void OnEnabled() {

    }
    
    void OnDisable()
    {
        _storage = null;
    }
	

	public override void OnShow() {
        init();
        progressBar.calcProgress(Mimenia.SDK.Player.Current.Items.totalCount(),Mimenia.SDK.Player.Current.Items.Size);
		text.text = Language.Get(locale_key) + " " + Mimenia.SDK.Player.Current.Items.NextSize;
		var all = Mimenia.SDK.Player.Current.Items.UpgradePrice();
		int i = 0;
		foreach (var item in all) {


			BuyItemPrefab buyItem = items.getElement(i, true, true).GetComponent<BuyItemPrefab>();
			// OnShow is handed to each item as a callback; invoking it rebuilds this whole view
			// with fresh counts and prices.
			buyItem.Init(item, OnShow, storage, StatisticTag.SLOTBUY);
			i++;
				}
		
	}
	public override void OnHide() {
	}
}
