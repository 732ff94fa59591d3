// Holds a stand-in: IAPWrapper for the platform billing service (every purchase answers unpaid; only a test's own call may credit one).
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace Mimenia.SDK.IAP
{
    public class VirtualGood
    {
        public string tag;
        public string sku;
        public int id;
        public int amount;
        public string price;
        public float _price;
    }

    /// <summary>
    /// Bundles are parsed once, on first access to Goods, and the same list is kept for the rest of
    /// the run; BuySum lives in PlayerPrefs, so it survives restarts.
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
                    // Each bundle entry's missing keys fall back to an empty string or 0, and the
                    // "value" key feeds _price, the number that AddBuy sums.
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

        public static int BuySum { get { return PlayerPrefs.GetInt(BuySumKey, 0); } }

        public static VirtualGood getByTag(string tag)
        {
            // Find returns the first bundle with that tag, so a duplicate tag is never reached; an
            // unknown tag gives null.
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
            // The price is rounded before it is added, e.g. a _price of 4.99 adds 5; an SKU with
            // no bundle leaves the sum unchanged.
            PlayerPrefs.SetInt(BuySumKey, BuySum + Mathf.RoundToInt(good._price));
            PlayerPrefs.Save();
        }
    }

    public static class IAPWrapper
    {
        public static void Purchase(string tag)
        {
            VirtualGood good = BankBundles.getByTag(tag);
            // The bundle is looked up only to name its SKU in the log; when no bundle has the tag,
            // the raw tag is logged instead, and AddBuy is not called.
            Debug.Log("IAP: purchase of " + (good != null ? good.sku : tag) + " not paid (store stand-in)");
        }
    }
}
