/*
 * Registers or cancels local notifications by integer id and fire time, with a separate Apply
 * call.
 */
using System;

namespace UnityLibrary.Social.Notifications
{
    public interface ILocalNotificationsPlatform
    {
        void Register(int notificationId, string message, DateTime fireTime);
        void Cancel(int notificationId);
        void Apply();
    }
}
