using UnityEngine;
using UnityEngine.UI;

namespace GoopEscape.Logic
{
    /// <summary>
    /// Panel with one line of information, e.g. the result of a shop purchase.
    /// </summary>
    public class InfoPanel : MonoBehaviour
    {
        public static InfoPanel Instance { get; private set; }

        [SerializeField]
        private GameObject panel;
        [SerializeField]
        private Text infoText;

        /// <summary>
        /// Each scene has its own panel; the one awaking last serves.
        /// </summary>
        private void Awake()
        {
            Instance = this;
        }

        public void ShowInfo(string info)
        {
            if (infoText != null)
            {
                infoText.text = info;
            }

            if (panel != null)
            {
                panel.SetActive(true);
            }
        }

        public void OnClose()
        {
            if (panel != null)
            {
                panel.SetActive(false);
            }
        }
    }
}
