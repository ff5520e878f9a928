/*
 * Restarts the current level when one Energy unit can be paid, then saves data and counts the
 * restart; otherwise it hides the assigned panel and shows the out-of-energy panel.
 */
using UnityEngine;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;
using Assets.Scripts.Logic;

namespace GoopEscape.Logic
{
    public class OnReastartHandler : MonoBehaviour
    {
        [SerializeField]
        private GameObject panel;

        public void OnRestart()
        {
            IPouch<int> pouch = Container.Get<PersistIntPouch>();
            // A restart costs one Energy unit; with no pouch or too little, the
            // out-of-energy panel appears instead.
            if (pouch != null && pouch.TryDecreaseResource((int)PouchKeys.Energy, 1))
            {
                // Application.LoadLevel switches scenes on a later frame, so the lines after it
                // still run in this scene.
                Application.LoadLevel(Application.loadedLevel);
                Container.Get<SaveLoadService>().SaveAllData();
                Container.Get<PlayerProfile>().RestartLevelCount++;
            }
            else
            {
                if (panel != null)
                {
                    panel.SetActive(false);
                }

                OutOfPanel.Instance.EnergyEnded();
            }
        }
    }
}
