/*
 * Turns a Kongregate user_info JSON reply into a Unity UserProfile. The constructor copies the id
 * and name, and for a successful reply it takes the chat avatar URL, swapping its size token to
 * ask for a larger image. LoadIcon downloads that avatar once and caches it with SetImage.
 * SetImage also raises IconChanged, so listeners see each icon change.
 */
namespace UnityLibrary.Social.Kongregate
{
    using Boomlagoon.JSON;
    using UnityLibrary.Additions;
    using UnityLibrary.Loaders;
    using System;
    using UnityEngine;
    using UnityEngine.SocialPlatforms.Impl;

public sealed class KongregateProfile : UserProfile, IKongregateProfile
    {
        public event Action<Texture2D> IconChanged = (a) => { };

        private const string USER_ID_KEY = "user_id";
        private const string USERNAME_KEY = "username";
        private const string CHAT_AVATAR_URL_KEY = "chat_avatar_url";
        private const string SUCCESS = "success";
        private const string USER_VARS_KEY = "user_vars";

        private const string DEFAULT_SIZE = "16x16";
        private const string MODIFIED_SIZE = "50x50";

        private string avatarUrl = string.Empty;

        public KongregateProfile()
            : base()
        {
        }

        public KongregateProfile(JSONObject userInfo)
            : base()
        {
            avatarUrl = string.Empty;
            IconChanged = (a) => { };

            // user_id comes back as a JSON number, so it is cast to int before it becomes the
            // string id.
            base.SetUserID(((int)userInfo.GetNumber(USER_ID_KEY)).ToString());
            base.SetUserName(userInfo.GetString(USERNAME_KEY));
            // Raises IconChanged with null, but only the empty handler is attached at this point.
            SetImage(null);

            if(userInfo.GetBoolean(SUCCESS))
            {
                JSONObject userVarsObject = JSONObject.Parse(userInfo.GetObject(USER_VARS_KEY).ToString());
                avatarUrl = userVarsObject.GetString(CHAT_AVATAR_URL_KEY);
                // A URL containing 16x16 is rewritten to ask for 50x50; without a success flag,
                // avatarUrl stays empty.
                avatarUrl = avatarUrl.Replace(DEFAULT_SIZE, MODIFIED_SIZE);
                Debug.Log(avatarUrl);
            }
            else
            {
                Debug.LogWarning("Can not load avatar!");
            }
        }

        void IKongregateProfile.LoadIcon(Action<Texture2D> onComplete, Action<KongregateErrorResult> onError)
        {
            // A cached image is returned at once, with no request.
            if (image != null)
            {
                EventSender.SendEvent(onComplete, image);
                return;
            }

            WWW iconLoader = new WWW(avatarUrl);
            LoadersFactory.Instance.GetLoader().Load(iconLoader, (WWW data) =>
                {
                    if (string.IsNullOrEmpty(data.error))
                    {
                        SetImage(data.texture);
                        EventSender.SendEvent(onComplete, data.texture);
                    }
                    else
                    {
                        EventSender.SendEvent(onError, new KongregateErrorResult(string.Format("KongregateProfile: failed load icon due to {0}", data.error)));
                    }
                });
        }

        /// <summary>
        /// Hides the base SetImage with new, so only calls made through this type raise
        /// IconChanged; calls through a UserProfile reference skip it.
        /// </summary>
        public new void SetImage(Texture2D image)
        {
            base.SetImage(image);
            EventSender.SendEvent(IconChanged, image);
        }
    }
}
