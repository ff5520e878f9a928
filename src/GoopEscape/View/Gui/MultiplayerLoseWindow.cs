/*
 * Fills the multiplayer lose window from the profile's score and opponent name and from the
 * RoomItem's avatar, then clears the opponent name when destroyed.
 */
namespace GoopEscape.View.Gui
{
    using Logic;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityLibrary.Additions;
    using UnityLibrary.View;
    using UnityLibrary.Services;

    public class MultiplayerLoseWindow : BaseTargetViewer<Logic.RoomItem>
    {
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text score;
        [SerializeField]
        private Image avatar;

        /// <summary>
        /// Score and name come from the profile, not from target. A null target shows no avatar.
        /// </summary>
        public override void Show(Logic.RoomItem target)
        {
            PlayerProfile playerProfile = Container.Get<PlayerProfile>();

            // Both texts are filled only when the profile exists and the score field is assigned.
            if (playerProfile != null && score != null)
            {
                score.text = "Total score: " + playerProfile.MultiplayerScore;
                nameText.text = playerProfile.OpponentName;
            }

            base.Show(target);

            // The avatar is set and sized to 160 by 160 only when a sprite is present. Otherwise
            // the image keeps its earlier sprite and size.
            if (Target != null && Target.Avatar != null)
            {
                avatar.sprite = Target.Avatar;
                avatar.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 160);
            }
        }

        private void OnDestroy()
        {
            // This is the same cleanup as in MultiplayerLoseScreen, so whichever of the two is
            // destroyed clears the name.
            PlayerProfile playerProfile = UnityLibrary.Services.Container.Get<GoopEscape.Logic.PlayerProfile>();

            if (playerProfile != null)
            {
                playerProfile.OpponentName = string.Empty;
            }
        }
    }
}
