/*
 * Shows the total score of a lost multiplayer game from its data. When destroyed, it clears the
 * opponent name stored in the player profile.
 */
namespace GoopEscape.View.Gui
{
    using Logic;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityLibrary.Services;
    using UnityLibrary.View;

    public class MultiplayerLoseScreen : BaseTargetViewer<MultiplayerLoseScreen.MultiplayerLoseScreenData>
    {
        [SerializeField]
        private Text scoreText;
        
        public override void Show(MultiplayerLoseScreenData target)
        {
            base.Show(target);

            // With a null target, the score text keeps whatever it showed before.
            if (Target != null)
            {
                scoreText.text = "Total  score: " + Target.score;
            }
        }

        private void OnDestroy()
        {
            PlayerProfile playerProfile = Container.Get<PlayerProfile>();

            // The name is cleared only if Container returns a profile.
            if (playerProfile != null)
            {
                playerProfile.OpponentName = string.Empty;
            }
        }

        public sealed class MultiplayerLoseScreenData
        {
            public readonly int score;
            public MultiplayerLoseScreenData(int score)
            {
                this.score = score;
            }
        }
    }
}
