/*
 * A viewer with parameterless Show and Hide and a HideOnAwake flag.
 */
namespace UnityLibrary.View
{
    public interface IViewer
    {
        bool HideOnAwake { get; }
        
        void Show();
        void Hide();
    }
}
