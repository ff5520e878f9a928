namespace GoopEscape.View.Gui
{
    using GoopEscape.Logic;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityLibrary.View;

    /// <summary>
    /// Shows the energy count and the time to the next point, and keeps the restore timer running
    /// while shown.
    /// </summary>
    public class EnergyViewer : BaseTargetViewer<EnergyController>
    {
        [SerializeField]
        private Text countText;

        [SerializeField]
        private Text timeText;

        private void Update()
        {
            if (Target == null)
            {
                return;
            }

            Target.UpdateTime();
            if (countText != null)
            {
                countText.text = Target.Count.ToString();
            }
            if (timeText != null)
            {
                timeText.text = Target.TimeLeft.ToString();
            }
        }
    }
}
