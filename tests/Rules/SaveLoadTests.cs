/*
 * Starts the game signed in to the server as a guest, changes the player's progress, saves it, and
 * relaunches to check that it comes back. The second test signs in to Facebook before the relaunch
 * and checks that the Facebook name replaces the saved one.
 */
using GoopEscape.Logic;
using UnityEngine;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;
using UnityLibrary.Social;
using Xunit;

namespace GoopEscape.Tests.Rules
{
    public class SaveLoadTests : GameTest
    {
        [Fact]
        public void ProgressSavedOnTheServerComesBackOnTheNextStart()
        {
            StartGame();
            var server = Container.Get<ServerPlatform>();
            // Starting the game signs in a guest and loads the saved data before anything is
            // changed.
            Assert.True(server.IsLoggedInAsGuest);
            Assert.True(Container.Get<SaveLoadService>().IsLoadedData);

            IPouch<int> pouch = Container.Get<PersistIntPouch>();
            var profile = Container.Get<PlayerProfile>();
            profile.LastLevelIndex = 4;
            profile.LevelsManager.LevelComplete(4, 2, 350);
            // GetReward(30) gives 30 coins, which are checked later both in the pouch and in the
            // server's pay vault.
            server.GetReward(30);
            pouch.TryDecreaseResource((int)PouchKeys.Hints, 2);
            pouch.TryDecreaseResource((int)PouchKeys.Energy, 3);
            Container.Get<SaveLoadService>().SaveAllData();
            // The save runs for 1 s before the game is closed.
            EngineLoop.Run(1f);

            // The game closes; the next start on this device finds the same guest and its data.
            Relaunch();

            pouch = Container.Get<PersistIntPouch>();
            Assert.Equal(30, pouch.GetResource((int)PouchKeys.Coins));
            // Taking 2 hints leaves 3 and taking 3 energy leaves 7, while Undo, which was left
            // alone, comes back at 10.
            Assert.Equal(3, pouch.GetResource((int)PouchKeys.Hints));
            Assert.Equal(7, pouch.GetResource((int)PouchKeys.Energy));
            Assert.Equal(10, pouch.GetResource((int)PouchKeys.Undo));
            profile = Container.Get<PlayerProfile>();
            Assert.Equal(4, profile.LastLevelIndex);
            var level = Assert.Single(profile.LevelsManager.Levels);
            Assert.Equal(new[] { 4, 2, 350 }, new[] { level.Index, level.Stars, level.Score });
            var vault = Container.Get<ServerPlatform>().Client.PayVault;
            // The vault is refreshed with no callback, and the run lets it update before its coins
            // are read.
            vault.Refresh(null);
            EngineLoop.Run(0.1f);
            Assert.Equal(30, vault.Coins);
        }

        [Fact]
        public void APlayerSignedInToFacebookAtTheStartTakesTheFacebookNameOverTheSavedOne()
        {
            StartGame();
            Container.Get<PlayerProfile>().Name = "Ann";
            Container.Get<SaveLoadService>().SaveAllData();
            SocialManager.Instance.GetFacebook(f => f.Login());
            EngineLoop.Run(0.1f);
            try
            {
                Relaunch();
                EngineLoop.Run(1f);
                // After the relaunch the name is the Facebook one, "Player", and not the saved
                // "Ann".
                Assert.Equal("Player", Container.Get<PlayerProfile>().Name);
            }
            finally
            {
                // Logging out in finally keeps a failed assert from leaving Facebook signed in for
                // later tests.
                SocialManager.Instance.GetFacebook(f => f.Logout());
            }
        }
    }
}
