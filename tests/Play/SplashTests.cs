using System.Linq;
using GoopEscape.Example;
using GoopEscape.Logic;
using PlayerIOClient;
using UnityEngine;
using UnityLibrary.Services;
using Xunit;

namespace GoopEscape.Tests.Play
{
    public class SplashTests : PlayTest
    {
        [Fact]
        public void SplashWaitsForTheServicesThenOpensTheMainMenu()
        {
            Scenes.RegisterAll();
            Application.LoadLevel(0);
            EngineLoop.Run(2 * EngineLoop.FrameTime);
            Assert.Equal("Splash screen", Application.loadedLevelName);
            Assert.Contains("ServerPlatform is initializing...", Player.Show());

            EngineLoop.Run(2f);
            Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);
            Assert.True(Container.Get<SaveLoadService>().IsLoadedData);
            Assert.True(Container.Contains<Multiplayer>());
            Assert.Contains("(Play)", Line("[Menu]"));
            // A new player's stock: energy, hints, destroyer goops, coins, undos (PouchKeys order).
            Assert.Equal(new[] { 10, 5, 0, 0, 10 }, new[] { 0, 1, 2, 3, 4 }.Select(Pouch.GetResource));

            // Back on the splash screen with every service ready, it goes straight on.
            Application.LoadLevel(0);
            EngineLoop.Run(1f);
            Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);
        }

        [Fact]
        public void SplashOffersExitWhenTheServerNeverLetsThePlayerIn()
        {
            // The device's guest name is held on the server under another password, so sign-in fails
            // and the player's data never comes.
            PlayerPrefs.SetString("GuestId", "guest-taken");
            PlayerIO.QuickConnect.SimpleRegister("game", "guest-taken", "another", "", "", "", null, "", null, null, null);
            EngineLoop.Frame();
            Scenes.RegisterAll();
            Application.LoadLevel(0);

            EngineLoop.Run(29f);
            Assert.Equal("Splash screen", Application.loadedLevelName);
            Assert.DoesNotContain("No connection", Player.Show());
            EngineLoop.Run(2f);
            Assert.Contains("No connection to the server.", Line("[Splash]"));
            Click("Exit");
            Assert.True(EngineLoop.QuitRequested);
        }
    }
}
