namespace GoopEscape.View.Gui
{
    using GoopEscape.Logic;
    using UnityLibrary.View;

    /// <summary>
    /// The level's undo and pause buttons, bound to the level controller the initializer displays.
    /// </summary>
    public class LevelControllerViewer : BaseTargetViewer<LevelController>
    {
        public void Undo()
        {
            if (Target != null)
            {
                Target.UndoStep();
            }
        }

        /// <summary>
        /// Bound to the pause toggle: on stops the level timer, off resumes it.
        /// </summary>
        public void Pause(bool pause)
        {
            if (Target != null)
            {
                Target.Pause(pause);
            }
        }
    }
}
