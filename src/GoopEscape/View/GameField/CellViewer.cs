/*
 * Binds a view to one cell and moves anything placed on that cell to the view's world position.
 * Show and Hide move the SomethingPlaced subscription from the old cell to the new one, so a
 * reused viewer stops reacting to cells it no longer shows.
 */
using UnityEngine.EventSystems;


namespace GoopEscape.View.GameField {
    using Logic.GameField;
    using UnityLibrary.View;

    public sealed class CellViewer : BaseTargetViewer<ICell> {
    
        /// <summary>
        /// Unsubscribes before base.Show replaces Target. A null target then leaves the viewer
        /// unbound.
        /// </summary>
        public override void Show(ICell target) {
            if(Target != null) {
                Target.SomethingPlaced -= this.OnSomethingPlaced;
            }

            base.Show(target);

            if(Target == null) {
                return;
            }

            Target.SomethingPlaced += this.OnSomethingPlaced;
        }

        public override void Hide() {
            if(Target != null) {
                Target.SomethingPlaced -= this.OnSomethingPlaced;
            }

            base.Hide();
        }

        private void OnSomethingPlaced(IPlaceable placeable) {
            if(placeable != null) {
                placeable.SetPosition(transform.position);
            }
        }
    }
}
