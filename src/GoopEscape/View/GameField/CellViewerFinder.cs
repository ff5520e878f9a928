/*
 * A field viewer that reuses the CellViewer components already under the grid instead of creating
 * them. It then pairs them with the cells in order.
 */
using UnityEngine;

using UnityLibrary.Extensions;

namespace GoopEscape.View.GameField {
    using Logic.GameField;

    public class CellViewerFinder : FieldViewer {
        public override void Show(IField target) {
            Target = target;
            if (Target == null) return;

            FindViewers();

            ShowViewers();
        }

        void FindViewers() {
            viewers.AddRange(grid.GetComponentsInChildren<CellViewer>());
        }
    }
}
