/*
 * Signs in to Google Play Games and checks that what the game reports reaches the platform. The
 * constructor activates the platform and authenticates, as the splash does, and runs the loop so
 * that sign-in finishes before any test runs. WonMatch subclasses MultiplayerLevelController only
 * to call its protected leaderboard report.
 */
using System.Linq;
using GoopEscape.Logic;
using GoopEscape.Logic.GameField;
using GoopEscape.Logic.Goops;
using GooglePlayGames;
using UnityEngine;
using UnityLibrary.Services;
using Xunit;

namespace GoopEscape.Tests.Rules
{
    /// <summary>Achievements and the leaderboard on the Google Play Games platform, signed in as the splash does.</summary>
    public class PlayGamesTests : GameTest
    {
        public PlayGamesTests()
        {
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate(success => { });
            EngineLoop.Run(0.1f);
        }

        [Fact]
        public void AnAchievementTheGameGrantsIsUnlockedOnThePlatform()
        {
            const string id = "ACHIEVEMENT_ID_REACHED_LEVEL_175";
            Container.Add(new Achievements());
            // Before it is granted, the platform has no record of the achievement.
            Assert.Null(PlayGamesPlatform.Instance.GetAchievement(id));

            Container.Get<IAchivements>().AchievementGet(AchievementsNames.ReachedLevel175);
            EngineLoop.Run(0.1f);

            Assert.True(PlayGamesPlatform.Instance.GetAchievement(id).IsUnlocked);
        }

        [Fact]
        public void TheMultiplayerScoreReportedOnAWinIsLoadedBackOnAnotherDevice()
        {
            var profile = new PlayerProfile { MultiplayerScore = 40000 };
            Container.Add(profile);
            // The match has no goops and a null third argument; only its score report is
            // exercised.
            var level = new WonMatch(new Field(8, 9, null));

            level.ReportWin();
            EngineLoop.Run(0.1f);
            // Reporting the win raises the profile's score above the 40000 it started with.
            Assert.True(profile.MultiplayerScore > 40000);

            var elsewhere = new PlayerProfile();
            // A fresh profile loads the score back from the board, as a second device would.
            elsewhere.LoadScore();
            EngineLoop.Run(0.1f);
            Assert.Equal(profile.MultiplayerScore, elsewhere.MultiplayerScore);
        }

        /// <summary>The match level at the moment its win is confirmed, when the score goes to the board.</summary>
        private sealed class WonMatch : MultiplayerLevelController
        {
            public WonMatch(IField field) : base(field, Enumerable.Empty<IGoop>(), null)
            {
            }

            public void ReportWin()
            {
                // ReportScoreToLeaderBoard is protected on MultiplayerLevelController, so it is
                // reached through this method.
                ReportScoreToLeaderBoard();
            }
        }
    }
}
