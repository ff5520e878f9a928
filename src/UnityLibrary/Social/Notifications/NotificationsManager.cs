/*
 * When Unity reports that the app is pausing, calls Apply on the local notifications platform of
 * the SocialManager singleton, so registered notifications are applied as the app goes to
 * background.
 */
namespace UnityLibrary.Social.Notifications
{
    using UnityEngine;
    using UnityLibrary.Additions;
    
    public sealed class NotificationsManager : MonoBehaviour
    {
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                Singletone<SocialManager>.Instance.LocalNotificationsPlatform.Apply();
				Debug.LogError("**********NotificationsManager: OnApplicationPause*************");
            }
        }
    }
}
