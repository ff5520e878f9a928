namespace GoopEscape.View.Gui {
    using Logic;

    /// <summary>
    /// Shows the count of hints (pouch resource 1) on the hints button, as the undo button shows
    /// undos.
    /// </summary>
    public class HintsButtonViewer : UndoButtonViewer {

        protected override int ResourceId {
            get { return (int)PouchKeys.Hints; }
        }
    }
}
