namespace GoopEscape.View.Gui
{
    using GoopEscape.Logic;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityLibrary.View;

    /// <summary>
    /// Shows the text of the current hint, with next, previous and close buttons.
    /// </summary>
    public class HintsViewer : BaseTargetViewer<HintsService>
    {
        [SerializeField]
        private Text hintText;

        /// <summary>
        /// Subscribed before HintsService raises the first HintSwitched, since it displays itself
        /// first.
        /// </summary>
        public override void Show(HintsService target)
        {
            if (Target != null)
            {
                Target.HintSwitched -= OnHintSwitched;
            }
            base.Show(target);
            if (Target != null)
            {
                Target.HintSwitched += OnHintSwitched;
            }
        }

        public override void Hide()
        {
            if (Target != null)
            {
                Target.HintSwitched -= OnHintSwitched;
            }
            base.Hide();
        }

        public void Next()
        {
            Target.SwitchHint(true);
        }

        public void Previous()
        {
            Target.SwitchHint(false);
        }

        public void Close()
        {
            Target.HideHints();
        }

        private void OnHintSwitched(int index, string text)
        {
            if (hintText != null)
            {
                hintText.text = string.Format("{0}/{1} {2}", index + 1, Target.HintsCount, text);
            }
        }
    }
}
