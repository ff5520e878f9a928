using GoopEscape.Example;
using GoopEscape.Logic;
using UnityEngine;
using Xunit;

namespace GoopEscape.Tests.Play
{
    public class MenuAndMapTests : PlayTest
    {
        [Fact]
        public void OptionsAreSavedAndShownOnTheNextStart()
        {
            StartGame();
            Click("Options");
            Assert.Contains("[x] Music  [x] Sound", Line("[Menu]"));
            Assert.Null(Player.Toggle("Music", false));
            Assert.False(Profile.IsMusicOn);
            Relaunch();
            Click("Options");
            Assert.Contains("[ ] Music  [x] Sound", Line("[Menu]"));
            Assert.Null(Player.Toggle("Sound", false));
            Assert.False(Profile.IsSoundOn);

            Relaunch();
            Assert.False(Profile.IsMusicOn);
            Assert.False(Profile.IsSoundOn);
            Click("Options");
            Assert.Contains("[ ] Music  [ ] Sound", Line("[Menu]"));
        }

        [Fact]
        public void MapLocksLevelsPastTheNextOneAndShowsStars()
        {
            StartGame();
            Profile.LastLevelIndex = 4;
            Profile.LevelsManager.LevelComplete(2, 3, 300);
            Profile.LevelsManager.LevelComplete(3, 1, 100);
            Profile.LevelsManager.LevelComplete(4, 2, 200);
            Click("Play");
            var map = Line("[Map]");
            // The grid scrolls to the last level won (level 1 goes below the screen).
            Assert.Contains("Coins: 0  (Level2: 2 * * *)  (Level3: 3 *)  (Level4: 4 * *)  (Level5: 5 <- you)  (", map);
            Assert.DoesNotContain("Level6", map);

            // A locked level takes no press, even one that reaches the button.
            Assert.Null(Player.Tap("Level6", null));
            Player.Settle();
            Assert.Null(Line("[Prepare]"));

            // From level 4 on, the prepare form comes first, with the stars won; playing costs energy.
            Click("Level4");
            Assert.Contains("Level: 4  Star: *  Star: *", Line("[Prepare]"));
            Click("PlayLevel");
            Assert.Equal("Level 4", Application.loadedLevelName);
            Assert.Equal(9, Pouch.GetResource((int)PouchKeys.Energy));
        }
    }
}
