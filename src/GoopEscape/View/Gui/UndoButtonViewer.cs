using UnityEngine;
using UnityEngine.UI;

namespace GoopEscape.View.Gui {
    using Logic;
    using UnityLibrary.Metagame.Pouch;

    /// <summary>
    /// Shows the count of pouch resource 4 on the undo button and follows its changes while
    /// visible.
    /// </summary>
    public class UndoButtonViewer : UnityLibrary.View.BaseViewer {

        [SerializeField] private Text buttonText;

        private IPouch<int> pouch;

        public override void Show() {
            base.Show();
            pouch = UnityLibrary.Services.Container.Get<PersistIntPouch>();
            if (pouch != null) {
                pouch.ResourceCountChanged += this.UpdateText;
                // Written at once, so the label is right before any change event arrives.
                this.UpdateText(4, pouch.GetResource(4));
            }
        }

        public override void Hide() {
            base.Hide();
            if (pouch != null) {
                pouch.ResourceCountChanged -= this.UpdateText;
            }
        }

        private void UpdateText(int id, int count) {
            // Changes to other resource ids are ignored.
            if(id == 4 && buttonText != null) {
                buttonText.text = count.ToString();
            }
        }
    }
}
