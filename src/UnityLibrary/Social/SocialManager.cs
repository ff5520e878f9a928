using System;
using System.Collections.Generic;
using UnityEngine;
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
        private bool facebookInitStarted;

        public ILocalNotificationsPlatform LocalNotificationsPlatform
        {
            get { return this.localNotificationsPlatform; }
        }

        /// <summary>
        /// Calls onReady with the Facebook platform once its initialisation has ended. Requests made
        /// meanwhile wait for the same initialisation. If it fails, onReady still gets the platform,
        /// which then reports "isn't initialized" to each call, and the next request tries again.
        /// </summary>
        public void GetFacebook(Action<IFacebookPlatform> onReady)
        {
            if (this.facebook.Initialized)
            {
                EventSender.SendEvent(onReady, this.facebook);
                return;
            }

            this.facebookRequests.Add(onReady);
            if (this.facebookInitStarted)
                return;

            // A platform still "initialising" with no Init of ours running is left over from a failed
            // attempt: its Init would return at once without calling back.
            if (this.facebook.InInitislizationProcess)
            {
                this.OnFacebookInitEnded();
                return;
            }

            this.facebookInitStarted = true;

            // Requests are answered outside the try, so an exception of a caller's callback is not taken
            // for a failed initialisation.
            var insideInit = true;
            var ended = false;
            try
            {
                this.facebook.Init(() =>
                {
                    if (insideInit)
                        ended = true;
                    else
                        this.OnFacebookInitEnded();
                });
            }
            catch (Exception e)
            {
                Debug.LogWarning(string.Format("SocialManager: facebook initialization failed due to {0}", e.Message));
                ended = true;
            }

            insideInit = false;
            if (ended)
                this.OnFacebookInitEnded();
        }

        private void OnFacebookInitEnded()
        {
            this.facebookInitStarted = false;

            var requests = this.facebookRequests.ToArray();
            this.facebookRequests.Clear();
            foreach (var request in requests)
                EventSender.SendEvent(request, (IFacebookPlatform)this.facebook);
        }
    }
}
