/*
 * Fills the ILocalNotificationsPlatform role on platforms without local notifications. Every call
 * only logs a warning naming Application.platform and has no other effect, so callers can use the
 * interface without checking the platform first.
 */
namespace UnityLibrary.Social.Notifications
{
    using System;
    using UnityEngine;

public sealed class InvalidLocalNotificationsPlatform : ILocalNotificationsPlatform
    {
        /// <summary>
        /// Nothing is scheduled, and the id, message and fire time are ignored.
        /// </summary>
        void ILocalNotificationsPlatform.Register(int notificationId, string message, DateTime fireTime)
        {
            Debug.LogWarning(string.Format("InvalidLocalNotificationsPlatform: local notifications didn't work on '{0}' platform!", Application.platform));
        }

        void ILocalNotificationsPlatform.Cancel(int notificationId)
        {
            Debug.LogWarning(string.Format("InvalidLocalNotificationsPlatform: local notifications didn't work on '{0}' platform!", Application.platform));
        }

        void ILocalNotificationsPlatform.Apply()
        {
            Debug.LogWarning(string.Format("InvalidLocalNotificationsPlatform: local notifications didn't work on '{0}' platform!", Application.platform));
        }
    }
}
