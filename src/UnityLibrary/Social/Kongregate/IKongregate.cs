/*
 * Declares a Kongregate platform wrapper and its profile type. It covers login, profile and friend
 * lookups by user id, and buying and using items. Calls report through callbacks, and errors
 * arrive as KongregateErrorResult.
 */
using System;
using System.Collections.Generic;

namespace UnityLibrary.Social.Kongregate
{
    public interface IKongregatePlatform
    {
        string AccessToken { get; }

        /// <summary>
        /// Login requires onComplete, and only onError may be left out.
        /// </summary>
        void Login(Action onComplete, Action<KongregateErrorResult> onError = null);
        bool IsLoggedIn { get; }

        void GetPlayerProfile(Action<IKongregateProfile> onSuccess, Action<KongregateErrorResult> onError = null);
        void GetProfile(string userId, Action<IKongregateProfile> onSuccess, Action<KongregateErrorResult> onError = null);
        void GetFriends(string userId, Action<IEnumerable<IKongregateProfile>> onSuccess,
            Action<KongregateErrorResult> onError = null);

        void BuyItem(string itemId, Action onSuccess, Action<KongregateErrorResult> onError = null);
        /// <summary>
        /// GetItems takes no error callback and returns items as a string-to-string dictionary,
        /// while UseItem takes no callback at all.
        /// </summary>
        void GetItems(Action<Dictionary<string, string>> onGetItems);

        void UseItem(string itemId);
    }

    public interface IKongregateProfile : UnityEngine.SocialPlatforms.IUserProfile
    {
        event Action<UnityEngine.Texture2D> IconChanged;

        void LoadIcon(Action<UnityEngine.Texture2D> onComplete = null, Action<KongregateErrorResult> onError = null);
    }
}
