/*
 * Shows a Timer's remaining time in whole seconds, refreshed on each Elapsed event and
 * unsubscribed in OnDestroy.
 */
namespace GoopEscape.View.Gui
{
    using ValviLix.UnityTimers;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityLibrary.View;

    public class TimerViwer: BaseTargetViewer<Timer>
    {
        [SerializeField]
        Text secondsText;

        public override void Show(Timer target)
        {
            base.Show(target);
            Target.Elapsed += UpdateText;
            UpdateText(Target.TimeLeft);
        }

        private void UpdateText(float value)
        {
            if (Target != null && secondsText != null)
            {
                // The cast truncates toward zero, so 2.7 seconds shows "2" and 0.4 shows "0".
                secondsText.text = ((int)value).ToString();
            }
        }

        protected override void OnDestroy()
        {
            if (Target != null)
            {
                Target.Elapsed -= UpdateText; 
            }
        }
    }
}
