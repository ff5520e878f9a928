/*
 * Fills the end-of-level window from a WinWindowData. Score texts are set when both score labels
 * exist, the reward line gets a punch-rotation tween, and a coroutine reveals the stars one by
 * one. OnNext loads the next scene, and ShowLeaderBoard opens the Google Play leaderboard UI.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

using UnityLibrary.Additions;

namespace GoopEscape.View.Gui {
    using Logic;

    public sealed class WinWindow : UnityLibrary.View.BaseTargetViewer<WinWindow.WinWindowData> {

        /// <summary>
        /// Each constructor sets only its own fields. The stars-and-reward one leaves score at 0.
        /// The score one leaves reward at 0 and stars at 1.
        /// </summary>
        public sealed class WinWindowData {
            public readonly int score;
            public readonly int reward;

            public readonly int stars = 1;

            public WinWindowData(int stars, int reward) {
                this.stars = stars;
                this.reward = reward;
            }

            public WinWindowData(float score) {
                // The score is truncated, so 12.9 becomes 12.
                this.score = (int)score;
            }

        }

        private const string LEADERBOARD_KEY = "LEADERBOARD_ID_PLACEHOLDER";
        private const string LEADERBOARD_KEY_IOS = "LEADERBOARD_ID_PLACEHOLDER";

        [SerializeField] private Text rewardCoinsText;
        [SerializeField] private Text currentScore;
        [SerializeField] private Text overallScore;

        [SerializeField] private DOTweenAnimation[] stars = new DOTweenAnimation[3];

        [SerializeField] private float starShowingDelay = 1;
        [SerializeField] private float delayBeforeNextStar = 1;
    
        public override void Show(WinWindowData target) {
            base.Show(target);

            if(Target == null) {
                return;
            }

            StopAllCoroutines();

            if (currentScore != null && overallScore != null) {
                currentScore.text = "Game score: " + Target.score;
                var profile = UnityLibrary.Services.Container.Get<PlayerProfile>();
                if (profile != null) {
                    overallScore.text = "Total  score: " + profile.MultiplayerScore;
                }
            }

            var text = string.Format("+{0} coins", target.reward);

            if (rewardCoinsText != null) {
                // When both score labels are present, the reward text becomes a fixed "+10 coins"
                // in place of the data's reward.
                if (currentScore != null && overallScore != null) {
                    text = "+10 coins";
                }
                rewardCoinsText.text = text;
                // The tween shakes the text's parent about Z. On completion its rotation is set
                // back to zero, so repeated shows start upright.
                rewardCoinsText.transform.parent.transform.DOPunchRotation(new Vector3(0, 0, 40), 1.5f, 10, 10).OnComplete(() => {
                    rewardCoinsText.transform.parent.transform.eulerAngles = Vector3.zero;
                });
            }

            // Hides each star and scales it to zero so its tween can reveal it. This runs only
            // when the first star slot is assigned.
            if (stars[0] != null) {
                foreach (var star in stars) {
                    if (star == null)
                    {
                        continue;
                    }
                    star.transform.localScale = Vector3.zero;
                    GameObjectHelper.SetActive(star, false);
                }

                StartCoroutine(StarShowingProcess());
            }
        }

        private System.Collections.IEnumerator StarShowingProcess() {
            if(Target == null) {
                yield break;
            }

            yield return new WaitForSeconds(starShowingDelay);

            // Reveals Target.stars stars starting from the first slot. With 2 stars and both
            // delays at 1, they appear at 1 s and 2 s after Show.
            for(int i = 0; i < Target.stars;) {
                GameObjectHelper.SetActive(stars[i], true);
                stars[i].DOPlay();

                yield return new WaitForSeconds(delayBeforeNextStar);
                i++;
            }
        }

        public void OnNext() {
            int nextLevel = Application.loadedLevel + 1;
            UnityLibrary.Services.Container.Get<PlayerProfile>().RestartLevelCount = 0;
            // Clamps to the last scene index, so on the final scene the same scene reloads.
            Application.LoadLevel(Mathf.Clamp(nextLevel, 0, Application.levelCount - 1));
        }

        public void ShowLeaderBoard(){
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(LEADERBOARD_KEY);
        }
    }
}
