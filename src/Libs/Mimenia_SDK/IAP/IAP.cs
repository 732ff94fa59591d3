// Holds a stand-in: IAPWrapper for the platform billing service (every purchase answers unpaid; only a test's own call may credit one).
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace Mimenia.SDK.IAP
{
    /// <summary>One store bundle: the item it grants (id, amount), its store tag and sku, its shown price and its price value.</summary>
    public class VirtualGood
    {
        public string tag;
        public string sku;
        public int id;
        public int amount;
        /// <summary>The price as shown.</summary>
        public string price;
        public float _price;
    }

    /// <summary>
    /// The catalogue of store bundles (Resources/Databases/Bank.json: { "bundles": [ { "tag", "sku", "id", "amount", "price", "value" } ] })
    /// and the sum of the player's purchases (kept in PlayerPrefs).
    /// </summary>
    public static class BankBundles
    {
        public const string ResourcePath = "Databases/Bank";
        const string BuySumKey = "BankBuySum";

        static List<VirtualGood> goods;

        static List<VirtualGood> Goods
        {
            get
            {
                if (goods == null)
                {
                    goods = new List<VirtualGood>();
                    JsonObject data = (JsonObject)Json.decode(Resources.Load<TextAsset>(ResourcePath).text);
                    foreach (JsonObject o in data.Get<JsonArray>("bundles", null))
                        goods.Add(new VirtualGood
                        {
                            tag = o.Get("tag", ""),
                            sku = o.Get("sku", ""),
                            id = o.Get("id", 0),
                            amount = o.Get("amount", 0),
                            price = o.Get("price", ""),
                            _price = o.Get("value", 0f),
                        });
                }
                return goods;
            }
        }

        /// <summary>The sum of the values of all purchases, rounded.</summary>
        public static int BuySum { get { return PlayerPrefs.GetInt(BuySumKey, 0); } }

        public static VirtualGood getByTag(string tag)
        {
            return Goods.Find(g => g.tag == tag);
        }

        public static VirtualGood getBySKU(string sku)
        {
            return Goods.Find(g => g.sku == sku);
        }

        public static void AddBuy(string sku)
        {
            VirtualGood good = getBySKU(sku);
            if (good == null) return;
            PlayerPrefs.SetInt(BuySumKey, BuySum + Mathf.RoundToInt(good._price));
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Starts a store purchase. Stand-in for the platform billing service: every purchase answers unpaid, nothing is credited.
    /// A paid purchase is credited only by the store's confirmation, PlayerItems.purchase(sku), which only a test calls.
    /// </summary>
    public static class IAPWrapper
    {
        public static void Purchase(string tag)
        {
            VirtualGood good = BankBundles.getByTag(tag);
            Debug.Log("IAP: purchase of " + (good != null ? good.sku : tag) + " not paid (store stand-in)");
        }
    }
}
