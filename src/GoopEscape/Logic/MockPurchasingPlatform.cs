/*
 * Simulates a store backend without any real payment. Init raises Inited at once. Product queries
 * and purchases each finish on their own timer after Delay, raising ProductsGot with catalog
 * entries from a fixed table or PurchaseSuccessful for the requested id. The failure and cancel
 * events are declared but never raised here, so every request made through this class ends in
 * success.
 */
using ValviLix.UnityTimers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityLibrary.Additions;
using UnityLibrary.Social;
using UnityLibrary.Social.Purchasing;

namespace GoopEscape.Logic
{
    public class MockPurchasingPlatform : PurchasingService
    {
        /// <summary>
        /// Wait passed to both timers before a request completes; the unit is whatever Timer.Start
        /// uses.
        /// </summary>
        private const float Delay = 1f;
        /// <summary>
        /// One display price shared by every catalog entry, so all products look free.
        /// </summary>
        private const string Price = "0,00 $";
        /// <summary>
        /// Separate timers let a pending product query and a pending purchase run side by side
        /// without cancelling each other.
        /// </summary>
        private readonly Timer getProductsTimer = new Timer();
        private readonly Timer buyTimer = new Timer();

        public override event Action Inited;
        public override event Action<IPurchaseData> PurchaseSuccessful;
        public override event Action<SocialErrorResult> PurchaseFailed;
        public override event Action<SocialErrorResult> PurchaseCancelled;
        public override event Action<IEnumerable<IProductData>> ProductsGot;
        public override event Action<SocialErrorResult> GetProductsFailed;

        public override void Init()
        {
            EventSender.SendEvent(Inited);
        }
        
        protected override void GetProducts(IEnumerable<string> ids)
        {
            // Stopping first means a repeated query within the delay replaces the pending
            // callback, so only the latest id list gets answered.
            getProductsTimer.Stop();
            getProductsTimer.Start(Delay, () =>
            {
                // Select is lazy: GetProductData runs only when a subscriber enumerates the
                // sequence, and each further enumeration builds new ProductData objects.
                EventSender.SendEvent(ProductsGot, ids.Select((id) => GetProductData(id)));
            });
        }

        /// <summary>
        /// The id is not checked against the catalog, so any id, known or not, yields a successful
        /// purchase after the delay.
        /// </summary>
        protected override void Buy(string id)
        {
            buyTimer.Stop();
            buyTimer.Start(Delay, () =>
            {
                // The purchase record carries only the product id.
                EventSender.SendEvent<IPurchaseData>(PurchaseSuccessful, new PurchaseData(id));
            });
        }

        /// <summary>
        /// Builds display data for a product id from a fixed table of title, description, price and
        /// currency symbol.
        /// </summary>
        private IProductData GetProductData(string id)
        {
            switch (id)
            {
                case "energy": return new ProductData(id, "Energy: 10", "Energy use for restarting levels.", Price.ToString(), "$", string.Empty);
                case "hints15": return new ProductData(id, "Hints: 15", "Hints on a level.", Price.ToString(), "$", string.Empty);
                case "hints30": return new ProductData(id, "Hints: 30", "Hints on a level.", Price.ToString(), "$", string.Empty);
                case "hints75": return new ProductData(id, "Hints: 75", "Hints on a level.", Price.ToString(), "$", string.Empty);
                case "hints150": return new ProductData(id, "Hints: 150", "Hints on a level.", Price.ToString(), "$", string.Empty);
                case "destroyer_goop": return new ProductData(id, "5th Goop", "5th Goop on a level.", Price.ToString(), "$", string.Empty);
                case "coins250": return new ProductData(id, "Coins: 250", "Coins x250", Price.ToString(), "$", string.Empty);
                case "coins500": return new ProductData(id, "Coins: 500", "Coins x500", Price.ToString(), "$", string.Empty);
                case "coins750": return new ProductData(id, "Coins: 750", "Coins x750", Price.ToString(), "$", string.Empty);
                case "coins1000": return new ProductData(id, "Coins: 1500", "Coins x1500", Price.ToString(), "$", string.Empty);
                case "undo50": return new ProductData(id, "Undo: 50", "Undo x50", Price.ToString(), "$", string.Empty);
                case "undo100": return new ProductData(id, "Undo: 100", "Undo x100", Price.ToString(), "$", string.Empty);
                case "undo200": return new ProductData(id, "Undo: 200", "Undo x200", Price.ToString(), "$", string.Empty);
                case "undo500": return new ProductData(id, "Undo: 500", "Undo x500", Price.ToString(), "$", string.Empty);
                case "backgrounds": return new ProductData(id, "Backgrounds", "backgrounds", Price.ToString(), "$", string.Empty);
                case "teams": return new ProductData(id, "Goop teams", "teams", Price.ToString(), "$", string.Empty);
                // Ids not in the table still get an entry with only the id and the shared price,
                // so a query never drops an id.
                default: return new ProductData(id, Price);
            }
        }
    }
}
