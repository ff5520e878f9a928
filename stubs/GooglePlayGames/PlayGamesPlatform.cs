// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi); no Play services here.
// One local player; achievements and best leaderboard scores are kept in the process, and the leaderboard screens
// log each board's entry. Every answer comes on a later frame through UnityEngine.EngineLoop.Post.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { PlayerCentered }

    public enum LeaderboardCollection { Public }

    public enum LeaderboardTimeSpan { AllTime }

    public class Achievement
    {
        public string Id { get; set; }
        public bool IsUnlocked { get; set; }

        public override string ToString()
        {
            return string.Format("Achievement {0} unlocked: {1}", Id, IsUnlocked);
        }
    }

    /// <summary>The answer of LoadScores: the local player's best score on the board.</summary>
    public class LeaderboardScoreData
    {
        public IScore PlayerScore { get; set; }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        private readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        private readonly HashSet<string> unlocked = new HashSet<string>();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        /// <summary>Makes this platform the one UnityEngine.Social talks to.</summary>
        public static void Activate()
        {
            UnityEngine.Social.Active = Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public bool IsAuthenticated()
        {
            return user.authenticated;
        }

        public void ShowLeaderboardUI()
        {
            ShowBoards("leaderboards screen", bestScores.Keys);
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            ShowBoards("leaderboard screen " + leaderboardId, new[] { leaderboardId });
        }

        /// <summary>The screen opens on a later frame with each board's entry: the player's best score.</summary>
        private void ShowBoards(string screen, IEnumerable<string> boards)
        {
            EngineLoop.Post(() =>
            {
                UnityEngine.Debug.Log("PlayGamesPlatform: " + screen);
                foreach (var board in boards)
                {
                    long best;
                    var entry = bestScores.TryGetValue(board, out best) ? user.userName + " " + best : "no scores";
                    UnityEngine.Debug.Log("PlayGamesPlatform:   " + board + ": " + entry);
                }
            });
        }

        public void ShowAchievementsUI()
        {
            UnityEngine.Debug.Log("PlayGamesPlatform: achievements screen");
        }

        /// <summary>Keeps the best score per board; fails when nobody is signed in.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            EngineLoop.Post(() =>
            {
                bool ok = user.authenticated;
                if (ok)
                {
                    long best;
                    if (!bestScores.TryGetValue(board, out best) || score > best)
                        bestScores[board] = score;
                }
                if (callback != null) callback(ok);
            });
        }

        /// <summary>Unlocks the achievement whatever the progress (the game reports 100).</summary>
        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            EngineLoop.Post(() =>
            {
                bool ok = user.authenticated;
                if (ok)
                    unlocked.Add(achievementId);
                if (callback != null) callback(ok);
            });
        }

        /// <summary>The achievement once reported, else null (not known yet).</summary>
        public Achievement GetAchievement(string achievementId)
        {
            return unlocked.Contains(achievementId) ? new Achievement { Id = achievementId, IsUnlocked = true } : null;
        }

        /// <summary>Answers the player's best score on the board (0 when none was reported).</summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount,
            LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            EngineLoop.Post(() =>
            {
                long best;
                bestScores.TryGetValue(leaderboardId, out best);
                var data = new LeaderboardScoreData { PlayerScore = new PlayGamesScore { value = best } };
                if (callback != null) callback(data);
            });
        }

        private sealed class PlayGamesLocalUser : UserProfile, ILocalUser
        {
            public PlayGamesLocalUser()
            {
                SetUserName("Player");
            }

            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                EngineLoop.Post(() =>
                {
                    authenticated = true;
                    if (callback != null) callback(true);
                });
            }
        }

        private sealed class PlayGamesScore : IScore
        {
            public long value { get; set; }
        }
    }
}
