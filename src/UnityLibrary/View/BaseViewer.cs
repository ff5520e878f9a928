/*
 * Viewer without a target whose Show and Hide only toggle objectToHide, which falls back to its
 * own GameObject when none is assigned.
 */
using UnityLibrary.Additions;

namespace UnityLibrary.View
{
  /// <summary>
  /// BaseViewer.
  /// </summary>
  public abstract class BaseViewer : Viewer, IViewer
  {
    bool IViewer.HideOnAwake
    {
      get { return this.hideOnAwake; }
    }

    public virtual void Show()
    {
      this.CheckObjectToHide();
      GameObjectHelper.SetActive(this.objectToHide, true);
    }

    public virtual void Hide()
    {
      this.CheckObjectToHide();
      GameObjectHelper.SetActive(this.objectToHide, false);
    }
  }
}
