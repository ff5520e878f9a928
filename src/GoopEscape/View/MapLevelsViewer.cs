/*
 * Sets up the level map when the scene starts. It applies the sound and music flags, shows energy
 * and coins, scrolls the grid to the last level reached and puts the player marker on the next
 * level's button. The grid scroll is clamped between bounds derived from the screen height. Cancel
 * loads the main menu scene.
 */
namespace GoopEscape.View
{
    using Assets.Logic.View;
    using Logic;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    using UnityLibrary.Additions;
    using UnityLibrary.Services;
    using UnityLibrary.View;

    public class MapLevelsViewer : BaseViewer
    {
        [SerializeField]
        private GameObject playerOnMapPrefab;
        [SerializeField]
        private Image avatar;
        [SerializeField]
        private GameObject grid;
        [SerializeField]
        private AudioSource tapSound;
        [SerializeField]
        private AudioSource mainSound;
        [SerializeField]
        private CoinsViewer coinsViewer;
        [SerializeField]
        private Gui.MapButton[] mapButtons;

      private float minGridPosY;
        private float maxGridPosY;
        /// <summary>
        /// This is the fraction of the screen height that the grid moves for each level index.
        /// </summary>
        private float deltaGridPos = 0.049f;

        private void Start()
        {
            // Read here: Unity does not allow Screen in field initialisers.
            minGridPosY = -4f * Screen.height;
            // Example: with a screen height of 1000, the grid's y is clamped to the range -4000 to
            // 5000.
            maxGridPosY = 5f * Screen.height;
            Show();
        }

        public void TapSound()
        {
            this.tapSound.Play();
        }
        public override void Show()
        {
            tapSound.enabled = Container.Get<PlayerProfile>().IsSoundOn;
            mainSound.enabled = Container.Get<PlayerProfile>().IsMusicOn;
            mainSound.Play();
            base.Show();
            UnityLibrary.Additions.Singletone<UnityLibrary.View.Displayer>.Instance.Display(UnityLibrary.Services.Container.Get<EnergyController>());
            coinsViewer.UpdateView();
            int lastLevelIndex = Container.Get<PlayerProfile>().LastLevelIndex;

            foreach (Gui.MapButton item in mapButtons)
            {

                // The grid scrolls to the button whose index equals LastLevelIndex. For a new
                // player, whose LastLevelIndex is 0, it scrolls to level 1 instead.
                if (item.LevelIndex == lastLevelIndex ||
                   (lastLevelIndex == 0 &&
                   item.LevelIndex == lastLevelIndex + 1))
                {
                    SetGridPosition(item.LevelIndex);
                }

                // The marker goes on the button after LastLevelIndex. When LastLevelIndex is 180,
                // it sits on button 180 itself. SetAsLastSibling moves that button to the end of
                // its sibling list, so it draws over the other buttons.
                if (item.LevelIndex == lastLevelIndex + 1 ||
                    (item.LevelIndex == 180 && lastLevelIndex == 180))
                {
                    playerOnMapPrefab.transform.SetParent(item.transform);
                    item.transform.SetAsLastSibling();

                    if (avatar != null &&
                        Container.Get<PlayerProfile>().Avatar != null)
                    {
                        avatar.sprite = Container.Get<PlayerProfile>().Avatar;
                        avatar.enabled = true;
                    }
                }                
            }
            // SetParent keeps the world position by default, so the local position is reset to put
            // the marker at its button's origin.
            playerOnMapPrefab.transform.localPosition=Vector3.zero;
        }

        private void SetGridPosition(int index)
        {
            Vector3 position = grid.transform.position;
            // The shift is index times screen height times deltaGridPos, taken from the grid's
            // current position. Example: index 10 on a 1000-pixel screen moves the grid down by
            // 490 before the clamp.
            position.y -= index * Screen.height * deltaGridPos;
            position.y = GetGridPosY(position.y);
            grid.transform.position = position;
        }

        private float GetGridPosY(float posY)
        {
            return Mathf.Clamp(posY, minGridPosY, maxGridPosY);
        }

        private void Update()
        {
            if (Input.GetButtonDown("Cancel"))
            {
                Application.LoadLevel("Main menu");
            }
        }
    }
}
