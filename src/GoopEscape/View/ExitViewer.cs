/*
 * Shows an exit: it tints the exit's UI Image by the exit's color and sets the Animator integer
 * "State" from a serialized direction. Start applies the inspector direction once, but only if an
 * Animator is present. SetState can change the direction later.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityLibrary.Additions;
namespace GoopEscape.View {
    using Logic.GameField;

    public class ExitViewer : UnityLibrary.View.BaseTargetViewer<Exit> {
        private Animator anim;

        /// <summary>
        /// The numeric values are written directly into the Animator's "State" integer.
        /// </summary>
        public enum ExitAnimationState {
            Down = 0,
            Up = 1,
            Right = 2,
            Left = 3
        }

        [SerializeField] private ExitAnimationState direction;
        readonly Color[] colors = new[] {
            Color.red,
            Color.green,
            Color.blue,
            Color.yellow
        };
    
        void Start() {
            anim = gameObject.GetComponent<Animator>();
            if (anim != null) {
                SetState(direction);
            }
        }

        public override void Show(Exit target) {
            base.Show(target);
            var image = GetComponent<Image>();
            // The color index is clamped to the last palette entry, so any exit color above 3
            // shows yellow.
            var exitColor = colors[Mathf.Min(colors.Length - 1, (int)Target.Color)];
            GUIHelper.SetImageColor(image, exitColor);
        }

        public void SetState(ExitAnimationState state) {
            direction = state;
            // Fetches the Animator again, so SetState also works when it is called before Start.
            anim = gameObject.GetComponent<Animator>();
            anim.SetInteger("State", (int)direction);
        }
   }
}
