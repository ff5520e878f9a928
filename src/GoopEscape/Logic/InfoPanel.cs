using UnityEngine;
using UnityEngine.UI;

namespace GoopEscape.Logic
{
    /// <summary>
    /// Panel with one line of information, e.g. the result of a shop purchase.
    /// </summary>
    public class InfoPanel : MonoBehaviour
    {
        public static InfoPanel Inastance
        {
            get
            {
                return instance;
            }
        }

        private static InfoPanel instance;

        [SerializeField]
        private GameObject panel;
        [SerializeField]
        private Text infoText;

        private void Awake()
        {
            // A second live copy removes itself and the first one stays the instance.
            if (instance != null && instance != this)
            {
                Destroy(this);
                return;
            }
            instance = this;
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
