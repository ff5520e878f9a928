/*
 * Shows a field by creating one CellViewer per cell under a grid and giving each viewer the cell
 * at the same index.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using UnityLibrary.Extensions;

namespace GoopEscape.View.GameField {
    using Logic.GameField;

    public class FieldViewer : UnityLibrary.View.BaseTargetViewerWithViewers<IField, CellViewer> {

        public override void Show(IField target) {
            base.Show(target);
            if(Target == null) {
                return;
            }

            CreateViewers(Target.Cells.Count());
            ShowViewers();
        }

        protected override void Awake() {
            // Logs an error when the grid reference is missing.
            this.Check("grid", grid != null, LogType.Error);
        }

        protected void ShowViewers() {
            // Pairs viewers and cells by index. If the counts differ, the extra viewers or cells
            // stay unshown, because ElementAtOrDefault yields null past the end.
            for(int i = 0; i < viewers.Count; i++) {
                var viewer = viewers.ElementAtOrDefault(i);
                var cell = Target.Cells.ElementAtOrDefault(i);
                if(viewer != null && cell != null) {
                    viewer.Show(cell);
                }
            }
        }
    }
}
