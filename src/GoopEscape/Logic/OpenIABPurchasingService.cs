/*
 * Runs in-app purchases through OpenIAB, restricted to the Google store. Init maps internal SKUs
 * to store product ids, subscribes to OpenIAB events and starts the library. The billing-supported
 * event marks the service initialized and raises Inited, and only then does Buy do anything. A
 * successful purchase is consumed at once and reported with quantity 1. Inventory queries from
 * GetProducts come back as product data or as GetProductsFailed.
 */
using System.Collections.Generic;
using System.Linq;
using OnePF;
using UnityLibrary.Additions;
using UnityLibrary.Services;
using UnityLibrary.Social;
using UnityLibrary.Social.Purchasing;

namespace GoopEscape.Logic
{
    public class OpenIABPurchasingService : PurchasingService
    {
        /// <summary>
        /// Passed as the Google store key in the Options that Init builds.
        /// </summary>
        private const string PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

        /// <summary>
        /// Set only by OnBillingSupportedEvent; it gates Buy and the unbindService call in Dispose.
        /// </summary>
        private bool isInitialized;

        public override event System.Action Inited;
        public override event System.Action<IPurchaseData> PurchaseSuccessful = a => { };
        public override event System.Action<SocialErrorResult> PurchaseFailed;
        public override event System.Action<SocialErrorResult> PurchaseCancelled;

        public override event System.Action<IEnumerable<IProductData>> ProductsGot;
        public override event System.Action<SocialErrorResult> GetProductsFailed;

        public override void Init()
        {
            // Each call maps an internal SKU to its Google store id; all mappings are made before
            // OpenIAB.init.
            OpenIAB.mapSku("undo50", OpenIAB_Android.STORE_GOOGLE, "121820151006");
            OpenIAB.mapSku("undo100", OpenIAB_Android.STORE_GOOGLE, "121820151007");
            OpenIAB.mapSku("undo200", OpenIAB_Android.STORE_GOOGLE, "121820151008");
            OpenIAB.mapSku("undo500", OpenIAB_Android.STORE_GOOGLE, "121820151009");
            OpenIAB.mapSku("energy", OpenIAB_Android.STORE_GOOGLE, "121820151001");
            OpenIAB.mapSku("hints15", OpenIAB_Android.STORE_GOOGLE, "121820151002");
            OpenIAB.mapSku("hints30", OpenIAB_Android.STORE_GOOGLE, "121820151003");
            OpenIAB.mapSku("hints75", OpenIAB_Android.STORE_GOOGLE, "121820151004");
            OpenIAB.mapSku("hints150", OpenIAB_Android.STORE_GOOGLE, "121820151005");
            OpenIAB.mapSku("destroyer_goop", OpenIAB_Android.STORE_GOOGLE, "121820151016");
            OpenIAB.mapSku("coins250", OpenIAB_Android.STORE_GOOGLE, "121820151010");
            OpenIAB.mapSku("coins500", OpenIAB_Android.STORE_GOOGLE, "121820151011");
            OpenIAB.mapSku("coins750", OpenIAB_Android.STORE_GOOGLE, "121820151012");
            OpenIAB.mapSku("coins1000", OpenIAB_Android.STORE_GOOGLE, "121820151013");
            OpenIAB.mapSku("backgrounds", OpenIAB_Android.STORE_GOOGLE, "121820151015");
            OpenIAB.mapSku("teams", OpenIAB_Android.STORE_GOOGLE, "121820151014");

            // Handlers are attached before init so events raised during initialization are
            // received.
            OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent += OnInventoryGot;
            OpenIABEventManager.queryInventoryFailedEvent += Error;
            OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
            OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
            OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
            // Waits up to 20 s for the inventory check and 10 s for store discovery, uses only the
            // Google store, and verifies every purchase.
            var options = new Options
            {
                checkInventoryTimeoutMs = 20000,
                discoveryTimeoutMs = 10000,
                checkInventory = true,
                verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING,
                prefferedStoreNames = new[] {OpenIAB_Android.STORE_GOOGLE},
                availableStoreNames = new[] {OpenIAB_Android.STORE_GOOGLE},
                storeKeys = new Dictionary<string, string> {{OpenIAB_Android.STORE_GOOGLE, PUBLIC_KEY}},
                storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT
            };
            OpenIAB.init(options);
        }

        private void OnConsumePurchaseSucceeded(Purchase obj)
        {
        }

        /// <summary>
        /// Detaches four handlers, leaving queryInventoryFailedEvent and
        /// consumePurchaseSucceededEvent attached; unbinds only after billing was reported
        /// supported.
        /// </summary>
        public override void Dispose()
        {
            OpenIABEventManager.billingSupportedEvent -= OnBillingSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent -= OnInventoryGot;
            OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
            OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
            if (isInitialized)
                OpenIAB.unbindService();
        }

        protected override void GetProducts(IEnumerable<string> ids)
        {
            // Results come back asynchronously through OnInventoryGot, or through Error on
            // failure.
            OpenIAB.queryInventory(ids.ToArray());
        }

        protected override void Buy(string id)
        {
            // Before billing is supported, Buy returns without raising any event.
            if (!isInitialized) return;
            try
            {
                // Tries to consume an earlier purchase of the same SKU first; any exception is
                // ignored so the purchase still starts.
                OpenIAB.consumeProduct(new Purchase(id));
            }
            catch (System.Exception)
            {
            }
            // Starts the purchase with an empty developer payload; the outcome arrives in
            // OnPurchaseSucceeded or OnPurchaseFailed.
            OpenIAB.purchaseProduct(id, string.Empty);
        }

        private void OnBillingSupportedEvent()
        {
            isInitialized = true;
            EventSender.SendEvent(Inited);
        }

        private void OnPurchaseSucceeded(Purchase purchase)
        {
            Container.Get<IAchivements>().AchievementGet(AchievementsNames.FirstTimePurchaseFromStore);
            // Consuming right after success lets the same SKU be bought again.
            OpenIAB.consumeProduct(purchase);
            EventSender.SendEvent(PurchaseSuccessful, new PurchaseData(purchase.Sku, purchase.OrderId, string.Empty, 1));
        }

        /// <summary>
        /// The error code is dropped; only the message reaches subscribers.
        /// </summary>
        private void OnPurchaseFailed(int code, string message)
        {
            EventSender.SendEvent(PurchaseFailed, new SocialErrorResult(message));
        }

        private void OnInventoryGot(Inventory inventory)
        {
            var skuDetails = inventory.GetAllAvailableSkus();

            // The price value fills two ProductData arguments, and " (Goop Escape 2)"-style title
            // suffixes are stripped. The Select is lazy, so mapping runs when subscribers
            // enumerate it.
            var productDatas = skuDetails
                .Select(s =>
                        (IProductData)
                        new ProductData(s.Sku, s.Title.Replace("(Goop Escape 2)", string.Empty),
                                         s.Description, s.PriceValue, s.CurrencyCode, s.PriceValue));
            EventSender.SendEvent(ProductsGot, productDatas);
        }

        /// <summary>
        /// Handler for queryInventoryFailedEvent, reported as GetProductsFailed.
        /// </summary>
        private void Error(string error)
        {
            EventSender.SendEvent(GetProductsFailed, new SocialErrorResult(error));
        }
    }
}
