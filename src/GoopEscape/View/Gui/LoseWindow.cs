namespace GoopEscape.View.Gui
{
    using UnityLibrary.View;

    /// <summary>
    /// Shown by type when a level is lost; its restart and exit buttons go to OnReastartHandler
    /// and OnExitHandler.
    /// </summary>
    public class LoseWindow : BaseViewer
    {
    }
}
