namespace GoopEscape.View.Gui
{
    using UnityLibrary.View;

    /// <summary>
    /// Choice window of the splash screen, referenced by SplashscreenInitialization.
    /// </summary>
    public class ChoiceWindow : BaseViewer
    {
    }
}
