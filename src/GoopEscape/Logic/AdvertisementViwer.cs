/*
 * When the scene starts, shows a Unity ad once the profile's restart count has reached three or
 * more. The count is reset to zero before the readiness check, so it is cleared even when no ad is
 * ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityLibrary.Services;

namespace GoopEscape.Logic
{
    public class AdvertisementViwer : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            if (Container.Get<PlayerProfile>().RestartLevelCount < 3)
                return;

            Container.Get<PlayerProfile>().RestartLevelCount = 0;

            if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
        }
    }
}
