/*
 * Leaves the current level from a UI action: it plays the tap sound, disconnects multiplayer if
 * the service is registered, saves all data, resets the restart counter and loads the Map scene.
 */
using Assets.Scripts.Logic;
using UnityEngine;
using UnityLibrary.Services;

namespace GoopEscape.Logic
{
    public class OnExitHandler : MonoBehaviour
    {

        public void OnExit()
        {
            if (!GameSoundController.Instance.TapSound.isPlaying)
            {
                GameSoundController.Instance.TapSound.Play();
            }

			if (Container.Contains<Multiplayer>())
			{
				Container.Get<Multiplayer>().Disconnect();
			}
            Container.Get<SaveLoadService>().SaveAllData();
            Container.Get<PlayerProfile>().RestartLevelCount = 0;
            Application.LoadLevel("Map");
        }
    }
}
