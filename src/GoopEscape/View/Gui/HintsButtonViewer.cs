using UnityEngine;
using UnityEngine.UI;

namespace GoopEscape.View.Gui {
    using Logic;
    using UnityLibrary.Metagame.Pouch;

    /// <summary>
    /// Shows the count of hints (pouch resource 1) on the hints button and follows its changes
    /// while visible.
    /// </summary>
    public class HintsButtonViewer : UnityLibrary.View.BaseViewer {

        [SerializeField] private Text buttonText;

        private IPouch<int> pouch;

        public override void Show() {
            base.Show();
            pouch = UnityLibrary.Services.Container.Get<PersistIntPouch>();
            if (pouch != null) {
                pouch.ResourceCountChanged += this.UpdateText;
                this.UpdateText((int)PouchKeys.Hints, pouch.GetResource((int)PouchKeys.Hints));
            }
        }

        public override void Hide() {
            base.Hide();
            if (pouch != null) {
                pouch.ResourceCountChanged -= this.UpdateText;
            }
        }

        private void UpdateText(int id, int count) {
            if(id == (int)PouchKeys.Hints && buttonText != null) {
                buttonText.text = count.ToString();
            }
        }
    }
}
