// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms(.Impl) (engine not available here).
// Until a platform is set as Social.Active (the Google Play Games stand-in does it in Activate), a local
// platform answers: its user is not authenticated and every request answers false on a later frame.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    /// <summary>
    /// Only value is declared in this stub, while Unity's IScore also has leaderboardID, userID,
    /// rank and a ReportScore call.
    /// </summary>
    public interface IScore
    {
        long value { get; set; }
    }

    /// <summary>
    /// Only these three members are declared here, while Unity's ISocialPlatform also has score,
    /// leaderboard and loading calls such as ReportScore, LoadAchievements and ShowLeaderboardUI.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class UserProfile : IUserProfile
    {
        private string m_UserName = "Uninitialized", m_ID = "0";
        private bool m_IsFriend;
        private Texture2D m_Image;

        public UserProfile() { m_Image = new Texture2D(32, 32); }
        public UserProfile(string name, string id, bool friend) : this() { m_UserName = name; m_ID = id; m_IsFriend = friend; }

        public void SetUserName(string name) { m_UserName = name; }
        public void SetUserID(string id) { m_ID = id; }
        public void SetImage(Texture2D image) { m_Image = image; }

        public string userName { get { return m_UserName; } }
        public string id { get { return m_ID; } }
        public bool isFriend { get { return m_IsFriend; } }
        public Texture2D image { get { return m_Image; } }
        public override string ToString() { return m_ID + " - " + m_UserName + " - " + m_IsFriend; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private sealed class LocalUser : SocialPlatforms.Impl.UserProfile, ILocalUser
        {
            public void Authenticate(Action<bool> callback) { EngineLoop.Post(() => callback?.Invoke(false)); }
            public bool authenticated { get { return false; } }
        }

        private sealed class LocalPlatform : ISocialPlatform
        {
            private readonly ILocalUser user = new LocalUser();
            public ILocalUser localUser { get { return user; } }
            public void ReportProgress(string achievementID, double progress, Action<bool> callback) { EngineLoop.Post(() => callback?.Invoke(false)); }
            public void ShowAchievementsUI() { Debug.Log("ShowAchievementsUI: no social platform is active"); }
        }

        /// <summary>The platform Social hands over to; the Google Play Games stand-in sets it in Activate().</summary>
        public static ISocialPlatform Active { get; set; } = new LocalPlatform();

        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}
