/*
 * Shows a countdown on a video button and keeps the button disabled while the
 * VideoButtonController timer runs. Show subscribes to the tick and finish events and disables the
 * button. When the timer finishes, the button is re-enabled and Hide unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GoopEscape.View {
    using Logic;

    public class VideoButtonTimerView : UnityLibrary.View.BaseTargetViewer<VideoButtonController> {

        [SerializeField] private Text timerText;

        private void Start() {
            // Runs the timer check only when a VideoButtonController is registered in the
            // Container.
            if(UnityLibrary.Services.Container.Contains(typeof(VideoButtonController))) {
                UnityLibrary.Services.Container.Get<VideoButtonController>().CheckTimer();
            }
        }

        protected override void OnDestroy() {           
            // Unsubscribes before destruction, so the controller keeps no handlers pointing at
            // this view.
            Hide();
            base.OnDestroy();
        }

        public override void Show(VideoButtonController target) {          
            base.Show(target);
            if(Target != null) {
                Target.TimeChange += this.ShowTime;
                Target.TimerFinished += this.OnTimerFinished;

                var button = gameObject.GetComponent<Button>();
                if(!button.IsDestroyed()) {
                    button.interactable = false;
                }
            }
        }

        public override void Hide() {
            if(Target != null) {
                Target.TimeChange -= this.ShowTime;
                Target.TimerFinished -= this.OnTimerFinished;
            }
            base.Hide();
        }

        public void ShowTime(float time) {
            if(timerText != null) {
                // Splits whole seconds into minutes and seconds. For example, 125.7 gives 2 and 5,
                // shown as "02:05".
                int minutes = (int)time / 60;
                int seconds = (int)time % 60;

                this.timerText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
            }
        }

        private void OnTimerFinished() {
            var button = gameObject.GetComponent<Button>();
            if(!button.IsDestroyed()) {
                button.interactable = true;
            }
            Hide();
        }
    }
}
