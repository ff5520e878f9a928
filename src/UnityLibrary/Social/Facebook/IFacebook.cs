/*
 * Declares a Facebook platform wrapper and its profile type. Requests report through callbacks,
 * and errors arrive as SocialErrorResult. Login state is read from IsLoggedIn, and the LoggedIn
 * event announces it with a bool. A profile extends Unity's IUserProfile with a score, an IsUser
 * flag and icon loading, and its IconChanged event passes the new texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityLibrary.Social.Facebook
{
    public interface IFacebookPlatform
    {
        event Action<bool> LoggedIn;

        bool IsLoggedIn { get; }

        string AccessToken { get; }

        void Login(Action onComplete = null, Action<SocialErrorResult> onError = null);
        void Logout();
        void PostMyScore(int score, Action onComplete = null, Action<SocialErrorResult> onError = null);

        /// <summary>
        /// UserProfile and the three list queries below require onComplete, and only their onError
        /// is optional.
        /// </summary>
        void UserProfile(Action<IFacebookProfile> onComplete, Action<SocialErrorResult> onError = null);
        void AppFriends(Action<IEnumerable<IFacebookProfile>> onComplete, Action<SocialErrorResult> onError = null);
        void AppUsers(Action<IEnumerable<IFacebookProfile>> onComplete, Action<SocialErrorResult> onError = null);
        void Leaderboard(Action<IEnumerable<IFacebookProfile>> onComplete, Action<SocialErrorResult> onError = null);

        void GetUserIcon(string facebookId, Action<Texture2D> onComplete, Action<SocialErrorResult> onError = null);

        void Share(FacebookShareData data, Action<FacebookRequestData> onComplete = null, Action<SocialErrorResult> onError = null);
        /// <summary>
        /// SendInvite completes with a sequence of doubles, not with profiles.
        /// </summary>
        void SendInvite(FacebookInvitationData data, Action<IEnumerable<double>> onComplete = null,
            Action<SocialErrorResult> onError = null);
        void Pay(FacebookPaymentData data, Action onComplete = null, Action<SocialErrorResult> onError = null);
    }

    public interface IFacebookProfile : UnityEngine.SocialPlatforms.IUserProfile
    {
        event Action<Texture2D> IconChanged;

        int Score { get; }

        void LoadIcon(Action<Texture2D> onComplete = null, Action<SocialErrorResult> onError = null);

        bool IsUser { get; }
    }
}

namespace NativeDialogModes
{
    /// <summary>
    /// Dialog mode
    /// </summary>
    public enum eModes
    {
        /// <summary>
        /// Webview dialog mode
        /// </summary>
        WEBVIEW_DIALOG_MODE,

        /// <summary>
        /// Fast app switch share dialog
        /// </summary>
        FAST_APP_SWITCH_SHARE_DIALOG
    }
}
