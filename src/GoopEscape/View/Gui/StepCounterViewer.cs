/*
 * Shows a StepCounter's step count: Show subscribes to StepsChanged and writes the current value,
 * and OnDestroy removes the handler.
 */
namespace GoopEscape.View.Gui
{
    using GoopEscape.Logic.Steps;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityLibrary.View;

    public class StepCounterViewer : BaseTargetViewer<StepCounter>
    {
        [SerializeField]
        Text counterText;

        public override void Show(StepCounter target)
        {
            base.Show(target);
            Target.StepsChanged += UpdateStepsText;
            UpdateStepsText(Target.Steps);
        }

        private void UpdateStepsText(int steps)
        {
            if(Target != null && counterText != null)
            {
                // Reads Target.Steps rather than the event argument, so the text shows the
                // counter's current value.
                counterText.text = Target.Steps.ToString();
            }
        }

        protected override void OnDestroy()
        {
            if (Target != null)
            {
                Target.StepsChanged -= UpdateStepsText;
            }
        }
    }
}
