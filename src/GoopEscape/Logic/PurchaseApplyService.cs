/*
 * Turns successful purchase events into in-game rewards. The constructor subscribes OnPurchase to
 * the purchasing service's success event, and Dispose removes the handler. OnPurchase maps the
 * product id to a resource increase in the persistent pouch, a profile unlock flag, or coin grants
 * through the server platform. All other services are fetched from Container at the moment of
 * purchase, so they must be registered before the first purchase finishes.
 */
using System;
using UnityEngine;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;
using UnityLibrary.Social.Purchasing;
using UnityLibrary.Additions;

namespace GoopEscape.Logic
{
    public sealed class PurchaseApplyService : IDisposable, IService
    {
        /// <summary>
        /// Stays null when the constructor got null; Dispose checks for that before unsubscribing.
        /// </summary>
        private readonly PurchasingService purchasingService;

        System.Type IService.ServiceType { get { return GetType(); } }

        /// <summary>
        /// Given null, the service only logs, subscribes to nothing and never applies a purchase.
        /// </summary>
        public PurchaseApplyService(PurchasingService purchasingService)
        {
            if (purchasingService != null)
            {
                this.purchasingService = purchasingService;
                this.purchasingService.PurchaseSuccessful += OnPurchase;
            }
            else
            {
                Debug.LogError("PurchaseApplyService: invalid purchasing service");
            }
        }

        /// <summary>
        /// Implemented explicitly, so it can only be called through an IDisposable reference.
        /// </summary>
        void IDisposable.Dispose()
        {
            Debug.Log("PurchaseApplyService: disposed!");
            if (purchasingService != null)
            {
                purchasingService.PurchaseSuccessful -= OnPurchase;
            }
        }

        private void OnPurchase(IPurchaseData purchaseData)
        {
            // Consumable products go into this pouch, keyed by the int value of PouchKeys.
            IPouch<int> pouch = Container.Get<PersistIntPouch>();
            // Ids not listed here are ignored without any log or reward.
            switch (purchaseData.ProductId)
            {
                // The result of TryIncreaseResource is not checked; all data is saved whether or
                // not the increase succeeded.
                case "energy": pouch.TryIncreaseResource((int)PouchKeys.Energy, 10); Container.Get<SaveLoadService>().SaveAllData(); break;
                case "backgrounds": BuyBackgrounds(); break;
                case "teams": BuyGoopTeams(); break;
                case "hints15":
                    pouch.TryIncreaseResource((int)PouchKeys.Hints, 15); Container.Get<SaveLoadService>().SaveAllData(); break;
                case "hints30":
                    pouch.TryIncreaseResource((int)PouchKeys.Hints, 30); Container.Get<SaveLoadService>().SaveAllData(); break;
                case "hints75": 
                    pouch.TryIncreaseResource((int)PouchKeys.Hints, 75); Container.Get<SaveLoadService>().SaveAllData(); break;
                case "hints150":
                    pouch.TryIncreaseResource((int)PouchKeys.Hints, 150); Container.Get<SaveLoadService>().SaveAllData(); break;
                case "undo50":                
                    pouch.TryIncreaseResource((int)PouchKeys.Undo, 50); Container.Get<SaveLoadService>().SaveAllData(); break;
                case "undo100":
                    pouch.TryIncreaseResource((int)PouchKeys.Undo, 100); Container.Get<SaveLoadService>().SaveAllData(); break;
                case "undo200":                
                    pouch.TryIncreaseResource((int)PouchKeys.Undo, 200); Container.Get<SaveLoadService>().SaveAllData(); break;
                case "undo500":
                    pouch.TryIncreaseResource((int)PouchKeys.Undo, 500); Container.Get<SaveLoadService>().SaveAllData(); break;
                case "destroyer_goop":
                    pouch.TryIncreaseResource((int)PouchKeys.DestroyerGoop, 5); Container.Get<SaveLoadService>().SaveAllData(); break;
                case "coins250":
                    // Coins are granted in steps of 250 through the server platform, and these
                    // branches do not trigger a local save.
                    Container.Get<ServerPlatform>().GetReward(250);  break;
                case "coins500":
                    for (int i = 0; i < 2; i++)
                    {
                        Container.Get<ServerPlatform>().GetReward(250);
                    }
                    
                    break;
                case "coins750":
                    // Three grants of 250 give 750.
                    for (int i = 0; i < 3; i++)
                    {
                        Container.Get<ServerPlatform>().GetReward(250);
                    }
                    
                    break;
                case "coins1000":
                    // Six grants of 250 give 1500, which matches the "Coins: 1500" title the mock
                    // store shows for this id.
                    for (int i = 0; i < 6; i++)
                    {
                        Container.Get<ServerPlatform>().GetReward(250);
                    }
                    break;
            }
        }

        /// <summary>
        /// Unlocks take effect through the profile flag; saving straight away writes the unlock to
        /// storage.
        /// </summary>
        private void BuyBackgrounds()
        {
            Container.Get<PlayerProfile>().BackgroundsBought = true;
            Container.Get<SaveLoadService>().SaveAllData();
        }

        private void BuyGoopTeams()
        {
            Container.Get<PlayerProfile>().TeamsBought = true;
            Container.Get<SaveLoadService>().SaveAllData();
        }
    }
}
