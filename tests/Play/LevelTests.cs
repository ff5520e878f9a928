/*
 * Plays level 1 through the Player driver and checks what a win, a loss, an exit's side and the
 * pause button do to the game. Each test opens the level with PlayLevel1, moves goops by colour
 * with Drag, and reads the screen with Line and Shown. The game only moves forward while
 * EngineLoop.Run advances it, so timed effects and asynchronous callbacks are checked after a run.
 * Relaunch restarts the game from its saved data, so any value asserted after it must have been
 * persisted. BoardScore reads the leaderboard entry that each win reports to.
 */
using System.Collections.Generic;
using System.Linq;
using GoopEscape.Example;
using GoopEscape.Helpers;
using GoopEscape.Logic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using Xunit;

namespace GoopEscape.Tests.Play
{
    /// <summary>Level 1 (example/level.txt): red goes up, green left, blue down through the teleport; 3 moves give 3 stars.</summary>
    public class LevelTests : PlayTest
    {
        [Fact]
        public void WinningGivesStarsAndCoinsAndSavesTheProgress()
        {
            PlayLevel1();
            Drag("Red", "up");
            Drag("Green", "left");
            // After two of the three moves there is still no win, so the level needs every goop
            // out before it counts as won.
            Assert.Null(Line("[Win]"));
            Drag("Blue", "down");
            // The win line is read only after 4 s of engine time have run.
            EngineLoop.Run(4f);
            Assert.Contains("Reward: +30 coins  *  *  *", Line("[Win]"));
            Assert.Equal(30, Pouch.GetResource((int)PouchKeys.Coins));
            // The board's best score equals the sum of all level scores, because this single win
            // is the only one played.
            Assert.Equal(331, BoardScore());
            Assert.Equal(331, Profile.LevelsManager.Levels.Sum(level => level.Score));

            // Everything asserted from here on must have come back from saved data.
            Relaunch();
            // Winning level 1 moves the last level index to 1, while a field that is only lost or
            // generated leaves it at 0.
            Assert.Equal(1, Profile.LastLevelIndex);
            Assert.Equal(3, Profile.LevelsManager.GetStarsForLevel(1));
            Assert.Equal(30, Pouch.GetResource((int)PouchKeys.Coins));
        }

        [Fact]
        public void WinningAFieldOfTheTestGeneratorWritesNoProgressNorScore()
        {
            StartGame();
            Application.LoadLevel(Scenes.TestGenerator);
            Player.Settle();
            var generator = SceneKit.Get(Object.FindObjectOfType<TestLevelGeneratorInitializer>(), "levelGenerator");
            // FollowPaths takes a set of paths, so the generator's single Path, which is read
            // through dynamic, goes in a one-element array.
            FollowPaths(new[] { (IEnumerable<IntVector2>)((dynamic)generator).Path });
            Assert.NotNull(Line("[Win]"));
            // A result of 0 rather than -1 shows that the board answered, with no score from this
            // win.
            Assert.Equal(0, BoardScore());

            Relaunch();
            Assert.Equal(0, Profile.LastLevelIndex);
            Assert.Empty(Profile.LevelsManager.Levels);
        }

        [Fact]
        public void AGoopOnATrapLosesTheLevel()
        {
            PlayLevel1();
            Drag("Red", "right");
            Assert.Contains("A goop is lost.", Line("[Lose]"));
            // Once the level is lost, Drag returns a refusal message instead of moving the goop.
            Assert.Equal("the field takes no input now", Player.Drag("Green", "left"));
            var time = Shown("Time left");
            EngineLoop.Run(3f);
            // The time left is unchanged after 3 s, so the clock stopped when the level was lost.
            Assert.Equal(time, Shown("Time left"));
            Assert.Equal(0, Profile.LastLevelIndex);
        }

        [Fact]
        public void AnExitTakesItsGoopOnlyFromTheSideItFaces()
        {
            PlayLevel1();
            // Up, then left through the teleport: green stops at 0,3, above its exit, which faces right.
            Drag("Green", "up");
            Drag("Green", "left");
            Drag("Green", "down");
            Assert.Contains("Green 0,3", Line("Goops:"));
        }

        [Fact]
        public void PauseStopsTheClockAndRunningOutOfTimeLoses()
        {
            PlayLevel1();
            EngineLoop.Run(10f);
            var time = Shown("Time left");
            Assert.Null(Player.Toggle("Pause", true));
            EngineLoop.Run(10f);
            Assert.Equal(time, Shown("Time left"));
            Assert.Null(Player.Toggle("Pause", false));
            EngineLoop.Run(5f);
            // After unpausing, 5 s of running takes exactly 5 off the shown time.
            Assert.Equal(time - 5, Shown("Time left"));

            // The clock shows time - 5, so running time - 6 more seconds leaves 1 s on it and
            // there is no loss yet; the next 2 s pass zero.
            EngineLoop.Run(time - 6);
            Assert.Null(Line("[Lose]"));
            EngineLoop.Run(2f);
            Assert.NotNull(Line("[Lose]"));
        }

        /// <summary>The best score on the board that every win reports to.</summary>
        private static long BoardScore()
        {
            // -1 marks that the load callback has not run yet.
            long best = -1;
            // PlayerCentered with a row count of 1 loads only the player's own entry.
            PlayGamesPlatform.Instance.LoadScores("LEADERBOARD_ID_PLACEHOLDER", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data => best = data.PlayerScore.value);
            // The callback fires only once the engine loop has run.
            EngineLoop.Run(0.1f);
            return best;
        }
    }
}
