/*
 * Tests drive the shop from the main menu through the scripted Player: commands go in as text and
 * the screen comes back as text. The checks then read the persisted pouch and the server's
 * balance. Helpers look services up in Container on every call, so they see the new instances
 * after the restart in the energy test. Each test starts the game before it opens the shop.
 */
using System.Linq;
using GoopEscape.Example;
using GoopEscape.Logic;
using GoopEscape.View;
using OnePF;
using UnityEngine;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;
using UnityLibrary.Social;
using UnityLibrary.Social.Purchasing;
using Xunit;

namespace GoopEscape.Tests.Trade
{
    /// <summary>The shop as the player meets it in the main menu: cards, coins, the store and the free-coins video.</summary>
    public class ShopTests : GameTest
    {
        /// <summary>
        /// Fetched afresh on each access, so after Container.Clear and StartGame it reads the
        /// restarted pouch, not a stale one.
        /// </summary>
        private static IPouch<int> Pouch
        {
            get { return Container.Get<PersistIntPouch>(); }
        }

        private static void OpenShop()
        {
            Player.Execute("click Shop");
        }

        /// <summary>The cards of the open tab, in the order the player sees them.</summary>
        private static string[] Cards()
        {
            // Keeps only lines indented by four spaces and takes the name before the first colon,
            // so a line "    hints15: ..." yields "hints15".
            return Player.Show().Split('\n').Where(l => l.StartsWith("    ")).Select(l => l.Trim().Split(':')[0]).ToArray();
        }

        /// <summary>The server's own balance, asked afresh.</summary>
        private static int VaultCoins()
        {
            var vault = Container.Get<ServerPlatform>().Client.PayVault;
            // One frame runs between the refresh and the read of Coins.
            vault.Refresh(null);
            EngineLoop.Frame();
            return vault.Coins;
        }

        [Fact]
        public void TheShopListsEveryProductOfTheTableInItsTabs()
        {
            StartGame();
            // The destroyer goop is offered once the player has reached level 18.
            Container.Get<PlayerProfile>().LastLevelIndex = 18;
            OpenShop();

            // The FreeCoins card is listed first; destroyer_goop appears last only because
            // LastLevelIndex was set to 18 above.
            Assert.Equal(new[] { "FreeCoins(Clone)", "energy", "hints15", "hints30", "hints75", "hints150", "undo50", "undo100", "undo200",
                "undo500", "teams", "backgrounds", "destroyer_goop" }, Cards());
            Player.Execute("click CoinPacksTab");
            Assert.Equal(new[] { "coins250", "coins500", "coins750", "coins1000" }, Cards());
        }

        [Fact]
        public void BuyingWithCoinsPaysTheServerAndGrantsTheResource()
        {
            StartGame();
            // The player now has exactly 250 coins: too few for hints30, so that purchase is
            // refused and hints stay at the starting 5.
            Container.Get<ServerPlatform>().GetReward(250);
            OpenShop();

            Player.Execute("click hints30/BuyForCoins");
            Assert.Contains("Do you want to purchase HintsX30", Player.Show());
            Player.Execute("click Yes");
            Assert.Contains("not enough money", Player.Show());
            Assert.Equal(5, Pouch.GetResource((int)PouchKeys.Hints));

            // hints15 succeeds and adds 15 hints (5 + 15 = 20) while spending all 250 coins, both
            // locally and on the server.
            Player.Execute("click hints15/BuyForCoins");
            Player.Execute("click Yes");

            Assert.Contains("purchase was successful", Player.Show());
            Assert.Equal(20, Pouch.GetResource((int)PouchKeys.Hints));
            Assert.Equal(0, Pouch.GetResource((int)PouchKeys.Coins));
            Assert.Equal(0, VaultCoins());
        }

        [Fact]
        public void AnUnpaidStorePurchaseGrantsNothingAndIsReportedFailed()
        {
            StartGame();
            SocialErrorResult failure = null;
            Container.Get<PurchasingService>().PurchaseFailed += e => failure = e;
            OpenShop();

            // PayForTests is off, so the store never pays; PurchaseFailed must fire and the pouch
            // is left unchanged.
            Player.Execute("click hints150/Buy");
            Player.Execute("click Yes");

            Assert.NotNull(failure);
            Assert.Equal(5, Pouch.GetResource((int)PouchKeys.Hints));
        }

        [Fact]
        public void APaidStorePurchaseOfEnergyIsGrantedAndKeptAfterARestart()
        {
            StartGame();
            // Entering Level1 and leaving it spends one energy, leaving 9, so the purchase below
            // is seen as the step to 10.
            Player.Execute("click Play");
            Player.Execute("click Level1");
            Player.Execute("click Exit");
            Player.Execute("back");
            Assert.Equal(9, Pouch.GetResource((int)PouchKeys.Energy));
            OpenShop();

            // The flag is static, and the finally block clears it even if a click throws, so later
            // tests buy unpaid again.
            OpenIAB.PayForTests = true;
            try
            {
                Player.Execute("click energy/Buy");
                Player.Execute("click Yes");
            }
            finally
            {
                OpenIAB.PayForTests = false;
            }
            Assert.Equal(10, Pouch.GetResource((int)PouchKeys.Energy));

            // The same device starts again: the energy bought is still there.
            EngineLoop.Reset();
            Container.Clear();
            StartGame();
            Assert.Equal(10, Pouch.GetResource((int)PouchKeys.Energy));
        }

        [Fact]
        public void AVideoGivesFiftyCoinsThenTheButtonWaitsOutItsCooldown()
        {
            StartGame();
            OpenShop();

            // One video adds 50 coins to both the pouch and the server, then locks the button for
            // 05:00; 60 seconds later it shows 04:00.
            Player.Execute("click WatchVideo");
            Assert.Equal(50, Pouch.GetResource((int)PouchKeys.Coins));
            Assert.Equal(50, VaultCoins());
            Assert.Contains("Cooldown: 05:00  (WatchVideo locked)", Player.Show());
            EngineLoop.Run(60f);
            Assert.Contains("Cooldown: 04:00  (WatchVideo locked)", Player.Show());
            Assert.Equal("WatchVideo can't be pressed now", Player.Execute("click WatchVideo"));

            // Running the remaining RestoreTime - 60 seconds ends the cooldown; Execute returns
            // null on success, and the second video brings the coins to 100.
            EngineLoop.Run(Container.Get<VideoButtonController>().RestoreTime - 60f);
            Assert.Null(Player.Execute("click WatchVideo"));
            Assert.Equal(100, Pouch.GetResource((int)PouchKeys.Coins));
        }

        [Fact]
        public void ASecondCoinLabelWakingLeavesTheShopsOwnLabelCounting()
        {
            StartGame();
            // A second copy of the shop's window, with its coin label, wakes and destroys itself.
            Object.Instantiate(ShopCoinViewer.Instance);
            OpenShop();

            Player.Execute("click WatchVideo");

            // The shop's own label still updates to 50 although the copy destroyed itself.
            Assert.Contains("[Shop] Coins: 50", Player.Show());
        }

        [Fact]
        public void AFailedInventoryQueryStopsTheShopWaitingAndSaysWhy()
        {
            StartGame();
            // The store's billing is unbound before the shop asks: the inventory query fails.
            Container.Get<PurchasingService>().Dispose();
            OpenShop();
            var view = Player.Show();

            // A failed query must clear the loading text, show an info message and still let the
            // shop close.
            Assert.DoesNotContain("Loading...", view);
            Assert.Contains("[Info]", view);
            Player.Execute("click CloseShop");
            Assert.DoesNotContain("[Shop]", Player.Show());
        }
    }
}
