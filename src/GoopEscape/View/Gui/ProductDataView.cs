/*
 * Renders one shop product on a card and runs its purchase flows. Show fills the texts, renames
 * the GameObject to the product id, hides the coin button for coin packs and writes the coin price
 * label. Both buttons go through ApplyPurchase, which opens a confirm window. On OK, the
 * real-money button raises Buy with the product id, while the coin button runs PurchaseProduct,
 * which spends in-game coins through TryToBuy or the two unlock methods. Each successful coin
 * purchase saves all data, shows an info message and refreshes the ShopCoinViewer balance.
 */
namespace GoopEscape.View.Gui
{
    using System;
    using GoopEscape.Data;
    using GoopEscape.Data.Records;
    using GoopEscape.Logic;
    using UnityEngine;
    using UnityEngine.Advertisements;
    using UnityEngine.UI;
    using UnityLibrary.Additions;
    using UnityLibrary.Services;
    using UnityLibrary.Social.Purchasing;
    using UnityLibrary.View;

    public class ProductDataView : BaseTargetViewer<IProductData>
    {
        [SerializeField]
        private Text title;

        [SerializeField]
        private Text description;

        [SerializeField]
        private Text price;

        [SerializeField]
        private Button coinButton;

        [SerializeField]
        private Button buyButton;

        [SerializeField]
        private GameObject soldImage;

        [SerializeField]
        Image Icon;

        /// <summary>
        /// Starts with an empty handler so Buy can be raised without a null check; ShopViewer adds
        /// the purchasing platform's Buy here, so the product id reaches the real-money store.
        /// </summary>
        public event Action<string> Buy = (a) => { };

        public override void Show(IProductData target)
        {
            base.Show(target);
            // After the base call, a null Target ends Show before any text or button is touched.
            if (Target == null)
            {
                return;
            }

            if (title != null)
            {
                title.text = Target.Title;
            }

            // The GameObject name becomes the product id, which ShopViewer compares against its
            // ordering dictionaries to place each card.
            this.name = Target.ProductId;
            // Coin packs have no coin price (PurchaseProduct does nothing for them), so their
            // spend-coins button is hidden.
            if (IsCoins())
            {
                coinButton.gameObject.SetActive(false);
            }

            SetPriceText();
            if (description != null)
            {
                description.text = Target.Description;
            }

            if (price != null)
            {
                price.text = string.Format(Target.Price.ToString());
            }
        }

        public void OnButtonClick()
        {
            // Real-money path: only after the player confirms is Buy raised, carrying the product
            // id to its subscribers.
            ApplyPurchase(() => { this.Buy(this.Target.ProductId); });
        }

        public void SetIcon(string icon)
        {
            // Resources.Load looks for a sprite at ShopIcons/<icon> under a Resources folder; a
            // missing asset yields null and leaves the image without a sprite.
            Icon.sprite = Resources.Load<Sprite>("ShopIcons/" + icon);
        }

        public void MarkSold()
        {
            // Both buy buttons go and the sold marker shows; Show never re-enables them, so a card
            // stays sold until it is rebuilt.
            coinButton.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(false);
            soldImage.SetActive(true);
        }

        public string GetProductId()
        {
            // Falls back to an empty string so callers can compare ids and call dictionary lookups
            // such as ContainsKey, which reject a null key.
            if (Target != null && Target.ProductId != null)
            {
                return this.Target.ProductId;
            }

            return string.Empty;
        }

        public bool IsCoins()
        {
            // True only for the four coin-pack ids; it reads Target without a null check, so Show
            // must have been given a product first.
            return this.Target.ProductId == "coins250" || this.Target.ProductId == "coins500" || this.Target.ProductId == "coins750" || this.Target.ProductId == "coins1000";
        }

        public void OnCoinButtonClick()
        {
            // Coin path: after confirmation, PurchaseProduct spends in-game coins for the item.
            ApplyPurchase(() => { this.PurchaseProduct(); });
        }

        private void ApplyPurchase(Action onApply)
        {
            // Each item text keeps a leading space so the prompt reads, for example, "Do you want
            // to purchase HintsX15"; an id not listed leaves it empty and the prompt ends at
            // "purchase".
            string item = string.Empty;
            switch (this.Target.ProductId)
            {
                case "coins250":
                    {
                        item = " CoinsX250";
                        break;
                    }

                case "coins500":
                    {
                        item = " CoinsX500";
                        break;
                    }

                case "coins750":
                    {
                        item = " CoinsX750";
                        break;
                    }

                case "coins1000":
                    {
                        item = " CoinsX1500";
                        break;
                    }

                case "destroyer_goop":
                    {
                        item = " Destroyer Goop";
                        break;
                    }

                case "hints15":
                    {
                        item = " HintsX15";
                        break;
                    }

                case "hints30":
                    {
                        item = " HintsX30";
                        break;
                    }

                case "hints75":
                    {
                        item = " HintsX75";
                        break;
                    }

                case "hints150":
                    {
                        item = " HintsX150";
                        break;
                    }

                case "energy":
                    {
                        item = " Energy";
                        break;
                    }

                case "undo50":
                    {
                        item = " UndoX50";
                        break;
                    }

                case "undo100":
                    {
                        item = " UndoX100";
                        break;
                    }

                case "undo200":
                    {
                        item = " UndoX200";
                        break;
                    }

                case "undo500":
                    {
                        item = " UndoX500";
                        break;
                    }

                case "backgrounds":
                    {
                        item = " Backgrounds";
                        break;
                    }

                case "teams":
                    {
                        item = " Teams";
                        break;
                    }
            }

            // The second callback is the cancel action and does nothing, so declining leaves coins
            // and the card unchanged.
            Singletone<Displayer>.Instance.Display(new ConfirmWindow.ConfirmWindowData(
                "Do you want to purchase" + item,
                () =>
                    {
                        onApply();
                    },
                () => { }));
        }

        private void PurchaseProduct()
        {
            // Coin packs fall through with no action; every other id maps to a pouch key, a coin
            // price and a quantity, e.g. hints75 costs 750 coins for 75 hints.
            switch (this.Target.ProductId)
            {
                case "coins250":
                case "coins500":
                case "coins750":
                case "coins1000":
                    {
                        break;
                    }

                case "destroyer_goop":
                    this.TryToBuy((int)PouchKeys.DestroyerGoop, 250, 5);
                    break;
                case "hints15":
                    this.TryToBuy((int)PouchKeys.Hints, 250, 15);
                    break;
                case "hints30":
                    this.TryToBuy((int)PouchKeys.Hints, 500, 30);
                    break;
                case "hints75":
                    this.TryToBuy((int)PouchKeys.Hints, 750, 75);
                    break;
                case "hints150":
                    this.TryToBuy((int)PouchKeys.Hints, 1000, 150);
                    break;
                case "energy":
                    this.TryToBuy((int)PouchKeys.Energy, 250, 10);
                    break;
                case "undo50":
                    this.TryToBuy((int)PouchKeys.Undo, 250, 50);
                    break;
                case "undo100":
                    this.TryToBuy((int)PouchKeys.Undo, 500, 100);
                    break;
                case "undo200":
                    this.TryToBuy((int)PouchKeys.Undo, 750, 200);
                    break;
                case "undo500":
                    this.TryToBuy((int)PouchKeys.Undo, 1000, 500);
                    break;
                case "backgrounds":
                    // Backgrounds and teams are one-time unlocks stored as profile flags, not
                    // pouch counts.
                    this.TryBuyBackgrounds();
                    break;
                case "teams":
                    this.TryBuyGoopTeams();
                    break;
            }
        }

        private void TryBuyBackgrounds()
        {
            UnityLibrary.Metagame.Pouch.IPouch<int> profile = Container.Get<PersistIntPouch>();
            // The full 2000 is checked before any spending, so no partial payment is made when
            // coins are short.
            if (profile.GetResource((int)PouchKeys.Coins) >= 2000)
            {
                // The 2000 coins are paid as eight separate calls of 250 each (8 × 250 = 2000).
                for (int i = 0; i < 8; i++)
                {
                    Container.Get<ServerPlatform>().PayByCoins(250);
                }

                // ShopViewer.IsSold reads this flag, together with the id being in the resources
                // dictionary, to show the card as sold on later openings.
                Container.Get<PlayerProfile>().BackgroundsBought = true;
                Container.Get<SaveLoadService>().SaveAllData();
                InfoPanel.Instance.ShowInfo("purchase was successful");
                Container.Get<IAchivements>().AchievementGet(AchievementsNames.UnlockedBackgrounds);
                this.MarkSold();
                ShopCoinViewer.Instance.UpdateView();
            }
            else
            {
                InfoPanel.Instance.ShowInfo("not enough money");
            }
        }

        private void TryBuyGoopTeams()
        {
            UnityLibrary.Metagame.Pouch.IPouch<int> profile = Container.Get<PersistIntPouch>();
            // Same flow as TryBuyBackgrounds with the teams flag and achievement: 2000 coins
            // checked, paid as eight 250-coin calls, then saved, marked sold and the balance
            // refreshed.
            if (profile.GetResource((int)PouchKeys.Coins) >= 2000)
            {
                for (int i = 0; i < 8; i++)
                {
                    Container.Get<ServerPlatform>().PayByCoins(250);
                }

                Container.Get<PlayerProfile>().TeamsBought = true;
                Container.Get<SaveLoadService>().SaveAllData();
                InfoPanel.Instance.ShowInfo("purchase was successful");
                Container.Get<IAchivements>().AchievementGet(AchievementsNames.UnlockedTeams);
                this.MarkSold();
                ShopCoinViewer.Instance.UpdateView();
            }
            else
            {
                InfoPanel.Instance.ShowInfo("not enough money");
            }
        }

        public void ShowAdForCoins()
        {
            ShowOptions options = new ShowOptions
            {
                resultCallback = result =>
                {
                    // Finished and Skipped both earn the reward; any other result returns without
                    // granting coins.
                    if (!(result == ShowResult.Finished) && !(result == ShowResult.Skipped))
                    {
                        return;
                    }

                    // Grants 50 coins, restarts the video button's cooldown from its RestoreTime,
                    // saves, then refreshes the coin display.
                    Container.Get<ServerPlatform>().GetReward(50);
                    var timerController = Container.Get<VideoButtonController>();
                    timerController.StartTimer(timerController.RestoreTime);
                    Container.Get<SaveLoadService>().SaveAllData();
                    InfoPanel.Instance.ShowInfo("50 coins received");
                    ShopCoinViewer.Instance.UpdateView();
                }
            };
            // With no ad ready the method logs and returns, so neither reward nor timer changes.
            if (!Advertisement.IsReady())
            {
                Debug.LogError("Advertisement is not ready");
                return;
            }

            Advertisement.Show(null, options);
        }

        private void TryToBuy(int id, int coinPrice, int count)
        {
            // Spends coinPrice coins and adds count units to pouch key id; failing the balance
            // check shows "not enough money" and changes nothing.
            UnityLibrary.Metagame.Pouch.IPouch<int> profile = Container.Get<PersistIntPouch>();
            if (profile.GetResource((int)PouchKeys.Coins) >= coinPrice)
            {
                if (coinPrice >= 250)
                {
                    var price = coinPrice;
                    // Payment goes out in 250-coin calls: for 750 the loop pays three times, price
                    // going 500, 250, 0, and stops once under 250.
                    do
                    {
                        Container.Get<ServerPlatform>().PayByCoins(250);
                        price -= 250;
                    }
                    while (price >= 250);

                    // A remainder is at most 249, so it fits the byte cast; with the shown prices,
                    // all multiples of 250, it is 0 and this call is skipped.
                    if (price > 0)
                    {
                        Container.Get<ServerPlatform>().PayByCoins((byte)price);
                    }
                }

                profile.TryIncreaseResource(id, count);
                Container.Get<SaveLoadService>().SaveAllData();
                InfoPanel.Instance.ShowInfo("purchase was successful");

                ShopCoinViewer.Instance.UpdateView();
            }
            else
            {
                InfoPanel.Instance.ShowInfo("not enough money");
            }
        }

        private void SetPriceText()
        {
            // Writes the coin price label to match what TryToBuy and the unlock methods charge;
            // ids not listed, including coin packs whose button is hidden, keep the label's
            // existing text.
            switch (this.Target.ProductId)
            {
                case "coins":
                    break;
                case "hint":
                case "hints15":
                case "destroyer_goop":
                case "undo50":
                    coinButton.GetComponentInChildren<Text>().text = "250";
                    break;
                case "teams":
                case "backgrounds":
                    coinButton.GetComponentInChildren<Text>().text = "2000";
                    break;
                case "hints30":
                case "undo100":
                    coinButton.GetComponentInChildren<Text>().text = "500";
                    break;
                case "hints75":
                case "undo200":
                    coinButton.GetComponentInChildren<Text>().text = "750";
                    break;
                case "hints150":
                case "undo500":
                    coinButton.GetComponentInChildren<Text>().text = "1000";
                    break;
                case "energy":
                    coinButton.GetComponentInChildren<Text>().text = "250";
                    break;
            }
        }
    }
}
