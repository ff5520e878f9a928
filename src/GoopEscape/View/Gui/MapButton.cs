/*
 * Each map button stands for one level. At Start it reads PlayerProfile to disable buttons past
 * the next playable level, show bronze, silver and gold markers by earned stars, and label the
 * button with its number. On press it checks the lock again and plays a tap. It then either spends
 * one energy and loads levels 1 to 3 directly, or passes level 4 and above to PrepareForm with the
 * star count. Level 0 gets no label, no markers and no action beyond the tap.
 */
namespace GoopEscape.View.Gui
{
    using Logic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    using UnityLibrary.Additions;
    using UnityLibrary.Metagame.Pouch;
    using UnityLibrary.Services;

    public sealed class MapButton : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private int levelIndex;
        [SerializeField]
        private GameObject bronza, silver, gold;
        [SerializeField]
        private AudioSource tap;
       
        /// <summary>
        /// Set in Start and read by OnPointerDown, so presses rely on Start having run first.
        /// </summary>
        private PlayerProfile profile;
        
        public int LevelIndex
        {
            get
            {
                return levelIndex;
            }
        }
        
        #region methods

        private void Start()
        {
            profile = UnityLibrary.Services.Container.Get<PlayerProfile>();

            // A level is locked when it is more than one past LastLevelIndex, and level 1 is never
            // locked. Example: with LastLevelIndex 4, levels up to 5 stay interactable and level 6
            // is disabled.
            if (levelIndex > profile.LastLevelIndex + 1 &&
                levelIndex != 1)
            {
                gameObject.GetComponent<Button>().interactable = false;
            }

            int starsEarned = profile.LevelsManager.GetStarsForLevel(levelIndex);

            // Markers are set only for unlocked levels other than 0. A star count outside 0 to 3
            // matches no case and leaves the markers as they were.
            if (levelIndex != 0 &&
                levelIndex <= profile.LastLevelIndex + 1)
            {
                switch (starsEarned)
                {
                      case 0:
                            bronza.SetActive(false);
                            silver.SetActive(false);
                            gold.SetActive(false);

                        break;
                    case 1:
                            bronza.SetActive(true);
                            silver.SetActive(false);
                            gold.SetActive(false);
                        break;
                    case 2:
                            bronza.SetActive(true);
                            silver.SetActive(true);
                            gold.SetActive(false);
                        break;
                    case 3:
                            bronza.SetActive(true);
                            silver.SetActive(true);
                            gold.SetActive(true);

                        break;
                }
            }
            else if (levelIndex != 0 &&
                     levelIndex > profile.LastLevelIndex + 1)
            {
                bronza.SetActive(false);
                silver.SetActive(false);
                gold.SetActive(false);
            }

            if (levelText != null &&
                levelIndex != 0)
            {
                this.levelText.text = levelIndex.ToString();
            }

        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // The lock rule from Start is checked again here because this pointer-down handler is
            // called whatever the Button's interactable flag is.
            if (levelIndex > profile.LastLevelIndex + 1 &&
                levelIndex != 1)
            {
                return;
            }

            tap.Play();

            if (levelIndex != 0)
            {
                // Levels 1 to 3 start at once and cost 1 Health. If the pouch has none, the
                // out-of-energy panel opens. Data is saved after the load call, which takes effect at the end of the
                // frame.
                if (levelIndex < 4)
                {
                    IPouch<int> pouch = Container.Get<PersistIntPouch>();

                    if (pouch.TryDecreaseResource((int)PouchKeys.Energy, 1))
                    {
                        Application.LoadLevel(this.levelIndex);
                        Container.Get<SaveLoadService>().SaveAllData();
                    }
                    else
                    {
                        OutOfPanel.Instance.EnergyEnded();
                    }
                }
                else
                {
                    // Levels 4 and above spend no energy here. PrepareForm receives the level and
                    // its current star count.
                    PrepareForm.Instance.Show(levelIndex, profile.LevelsManager.GetStarsForLevel(levelIndex));
                }                
            }
        }

        #endregion
    }
}
