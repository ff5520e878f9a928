using System;
using System.Collections.Generic;
using UnityLibrary.Additions;
using UnityLibrary.Social.Facebook;
using UnityLibrary.Social.Notifications;

namespace UnityLibrary.Social
{
    /// <summary>
    /// Hands out the social platforms. The Facebook platform is initialised once, on first request.
    /// </summary>
    public sealed class SocialManager : Singletone<SocialManager>
    {
        private readonly FacebookPlatform facebook = new FacebookPlatform();
        private readonly List<Action<IFacebookPlatform>> facebookRequests = new List<Action<IFacebookPlatform>>();
        private readonly ILocalNotificationsPlatform localNotificationsPlatform = new InvalidLocalNotificationsPlatform();

        public ILocalNotificationsPlatform LocalNotificationsPlatform
        {
            get { return this.localNotificationsPlatform; }
        }

        /// <summary>
        /// Calls onReady with the Facebook platform once its initialisation has ended (on a later frame the
        /// first time). Requests made meanwhile wait for the same initialisation.
        /// </summary>
        public void GetFacebook(Action<IFacebookPlatform> onReady)
        {
            if (this.facebook.Initialized)
            {
                EventSender.SendEvent(onReady, this.facebook);
                return;
            }

            this.facebookRequests.Add(onReady);
            if (!this.facebook.InInitializationProcess)
                this.facebook.Init(this.OnFacebookInitEnded);
        }

        private void OnFacebookInitEnded()
        {
            var requests = this.facebookRequests.ToArray();
            this.facebookRequests.Clear();
            foreach (var request in requests)
                EventSender.SendEvent(request, this.facebook);
        }
    }
}
