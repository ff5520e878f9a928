using UnityEngine;
using UnityEngine.UI;

namespace GoopEscape.View.Gui {
    using Logic;
    using UnityLibrary.Metagame.Pouch;

    /// <summary>
    /// Shows the count of the pouch's Undo resource on the undo button and follows its changes while
    /// visible.
    /// </summary>
    public class UndoButtonViewer : UnityLibrary.View.BaseViewer {

        [SerializeField] private Text buttonText;

        private IPouch<int> pouch;

        /// <summary>
        /// The pouch resource whose count the button shows.
        /// </summary>
        protected virtual int ResourceId {
            get { return (int)PouchKeys.Undo; }
        }

        public override void Show() {
            base.Show();
            pouch = UnityLibrary.Services.Container.Get<PersistIntPouch>();
            if (pouch != null) {
                pouch.ResourceCountChanged += this.UpdateText;
                // Written at once, so the label is right before any change event arrives.
                this.UpdateText(this.ResourceId, pouch.GetResource(this.ResourceId));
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
            if(id == this.ResourceId && buttonText != null) {
                buttonText.text = count.ToString();
            }
        }
    }
}
