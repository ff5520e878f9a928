// Stand-in for the OpenIAB billing plugin (namespace OnePF); no store here. Billing is reported supported,
// the inventory lists the SKUs asked for (title = SKU, no price) and a purchase is not paid, unless a test sets
// OpenIAB.PayForTests. Every answer comes on a later frame through UnityEngine.EngineLoop.Post.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING }

    public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames;
        public string[] availableStoreNames;
        public Dictionary<string, string> storeKeys;
        public SearchStrategy storeSearchStrategy;
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class SkuDetails
    {
        public string Sku { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string PriceValue { get; set; }
        public string CurrencyCode { get; set; }
    }

    public class Purchase
    {
        public Purchase(string sku)
        {
            Sku = sku;
        }

        public string Sku { get; private set; }
        public string OrderId { get; set; }
    }

    public class Inventory
    {
        private readonly List<SkuDetails> skus;

        public Inventory(List<SkuDetails> skus)
        {
            this.skus = skus;
        }

        public List<SkuDetails> GetAllAvailableSkus()
        {
            return skus;
        }
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;

        internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
        internal static void InventorySucceeded(Inventory i) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(i); }
        internal static void InventoryFailed(string e) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(e); }
        internal static void PurchaseSucceeded(Purchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
        internal static void PurchaseFailed(int c, string e) { if (purchaseFailedEvent != null) purchaseFailedEvent(c, e); }
        internal static void ConsumeSucceeded(Purchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
    }

    public static class OpenIAB
    {
        /// <summary>Stand-in only: when true, purchaseProduct is paid and succeeds. Only tests set it.</summary>
        public static bool PayForTests;

        private static readonly Dictionary<string, string> storeSkus = new Dictionary<string, string>();
        private static readonly HashSet<string> owned = new HashSet<string>();
        private static bool bound;
        private static int orders;

        /// <summary>
        /// storeName is ignored here, unlike OpenIAB, which keeps a mapping for each store. Each
        /// SKU holds one store SKU and the last call wins. The map is read only when building a
        /// purchase's OrderId.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku)
        {
            storeSkus[sku] = storeSku;
        }

        /// <summary>
        /// options are ignored and billing is always reported supported. No store is searched and
        /// no key is checked.
        /// </summary>
        public static void init(Options options)
        {
            EngineLoop.Post(() =>
            {
                bound = true;
                OpenIABEventManager.BillingSupported();
            });
        }

        public static void unbindService()
        {
            bound = false;
        }

        public static void queryInventory(string[] skus)
        {
            EngineLoop.Post(() =>
            {
                if (!bound)
                {
                    OpenIABEventManager.InventoryFailed("Billing service is not bound");
                    return;
                }
                var details = skus.Select(s => new SkuDetails
                {
                    Sku = s, Title = s, Description = string.Empty, PriceValue = string.Empty, CurrencyCode = string.Empty
                }).ToList();
                OpenIABEventManager.InventorySucceeded(new Inventory(details));
            });
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            EngineLoop.Post(() =>
            {
                if (!bound || !PayForTests)
                {
                    OpenIABEventManager.PurchaseFailed(1, "Purchase was not paid");
                    return;
                }
                string storeSku;
                if (!storeSkus.TryGetValue(sku, out storeSku)) storeSku = sku;
                owned.Add(sku);
                // The OrderId is the store SKU (or the SKU itself if unmapped), a dot and a
                // running count. For example, the first paid "gold" mapped to "com.gold" gives
                // "com.gold.1". Nothing resets the count.
                OpenIABEventManager.PurchaseSucceeded(new Purchase(sku) { OrderId = storeSku + "." + (++orders) });
            });
        }

        /// <summary>Answers only for a product bought and not consumed yet.</summary>
        public static void consumeProduct(Purchase purchase)
        {
            EngineLoop.Post(() =>
            {
                if (owned.Remove(purchase.Sku))
                    OpenIABEventManager.ConsumeSucceeded(purchase);
            });
        }
    }
}
