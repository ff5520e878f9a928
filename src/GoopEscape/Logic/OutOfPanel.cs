/*
 * Shows one shared "out of resource" panel in which exactly one of four child objects is visible,
 * and lets the player watch an ad for a hint or an undo, or open the shop. Awake stores the first
 * instance in a static field so other components can reach it; PrepareForm, for example, calls
 * EnergyEnded when energy cannot be spent. Each of the four Ended methods activates the panel,
 * shows its own child and hides the other three, skipping any reference left unassigned. ShowAd
 * picks a result callback by reward number before showing the ad, and the pouch change and save
 * happen only when that callback runs. Nothing in this class hides the panel again.
 */
using UnityEngine;

using UnityLibrary.Additions;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;
using UnityLibrary.View;
using UnityEngine.Advertisements;

namespace GoopEscape.Logic
{
    public class OutOfPanel : MonoBehaviour
    {
        /// <summary>
        /// Null until the first Awake has run, so a caller from another component's Awake may see
        /// null depending on execution order.
        /// </summary>
        public static OutOfPanel Instance
        {
            get
            {
                return instance;
            }
        }

        private static OutOfPanel instance;

        /// <summary>
        /// Container whose four children below are switched so that only one resource message shows
        /// at a time.
        /// </summary>
        [SerializeField]
        private GameObject panel;
        [SerializeField]
        private GameObject hintsObj;
        [SerializeField]
        private GameObject undoObj;
        [SerializeField]
        private GameObject goopObj;
        [SerializeField]
        private GameObject energyObj;

        private void Awake()
        {
            // Destroys only this component, not its GameObject, so the older copy stays the instance.
            if (instance != null)
            {
                Destroy(this);
                return;
            }
            // Only reached by the first instance, which then stays in the static field for as long
            // as it exists.
            instance = this;
        }

        public void ShowShop()
        {
            // Hands the purchasing service to the displayer, which shows the viewer bound to that
            // target.
            Singletone<Displayer>.Instance.DisplayViewerWithTarget(Container.Get<PurchasingService>());
        }

        /// <summary>
        /// Reward 0 gives one hint and 1 gives one undo; any other value shows the ad with no
        /// reward. Data is saved whatever the result.
        /// </summary>
        public void ShowAd(int reward)
        {
            var options = new ShowOptions();
            // The pouch is fetched before the switch so both callbacks capture the same reference.
            IPouch<int> pouch = Container.Get<PersistIntPouch>();

            switch (reward)
            {
                case 0:	
                        // Example: ShowAd(0) whose ad ends as Skipped adds one to Hints and then
                        // saves; a Failed result skips the increase but still saves.
                        options.resultCallback = (result) =>
                        {
                            if (result == ShowResult.Finished || result == ShowResult.Skipped)
                            {
                                pouch.TryIncreaseResource((int)PouchKeys.Hints, 1);
                            }
                            Container.Get<SaveLoadService>().SaveAllData();
                        };
                    break;
                case 1:
                        options.resultCallback = (result) =>
                        {
                            if (result == ShowResult.Finished || result == ShowResult.Skipped)
                            {
                                pouch.TryIncreaseResource((int)PouchKeys.Undo,1);
                            }
                           Container.Get<SaveLoadService>().SaveAllData();
                        };
                    break;
                default:
                    break;
            }

            // When no ad is ready nothing is shown and the callback never runs, so there is no
            // reward and no save.
            if (Advertisement.IsReady())
                Advertisement.Show(null, options);
        }

        /// <summary>
        /// Panel with only the hints child; the undo, goop and energy children are hidden.
        /// </summary>
        public void HintsEnded()
        {
            if (panel != null)
            {
                panel.SetActive(true);
            }

            if (hintsObj != null)
            {
                hintsObj.SetActive(true);
            }
            if (undoObj != null)
            {
                undoObj.SetActive(false);
            }
            if (goopObj != null)
            {
                goopObj.SetActive(false);
            }
            if (energyObj != null)
            {
                energyObj.SetActive(false);
            }
        }

        /// <summary>
        /// Panel with only the energy child, the case PrepareForm raises when spending energy
        /// fails.
        /// </summary>
        public void EnergyEnded()
        {
            if (panel != null)
            {
                panel.SetActive(true);
            }

            if (hintsObj != null)
            {
                hintsObj.SetActive(false);
            }
            if (undoObj != null)
            {
                undoObj.SetActive(false);
            }
            if (goopObj != null)
            {
                goopObj.SetActive(false);
            }
            if (energyObj != null)
            {
                energyObj.SetActive(true);
            }
        }
        /// <summary>
        /// Panel with only the undo child.
        /// </summary>
        public void UndoEnded()
        {
            if (panel != null)
            {
                panel.SetActive(true);
            }

            if (hintsObj != null)
            {
                hintsObj.SetActive(false);
            }
            if (undoObj != null)
            {
                undoObj.SetActive(true);
            }
            if (goopObj != null)
            {
                goopObj.SetActive(false);
            }
            if (energyObj != null)
            {
                energyObj.SetActive(false);
            }
        }

        /// <summary>
        /// Panel with only the goop child.
        /// </summary>
        public void GoopEnded()
        {
            if (panel != null)
            {
                panel.SetActive(true);
            }

            if (hintsObj != null)
            {
                hintsObj.SetActive(false);
            }
            if (undoObj != null)
            {
                undoObj.SetActive(false);
            }
            if (goopObj != null)
            {
                goopObj.SetActive(true);
            }
            if (energyObj != null)
            {
                energyObj.SetActive(false);
            }
        }
    }
}
