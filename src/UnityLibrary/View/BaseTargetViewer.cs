/*
 * Base for viewers that show one target object: Show stores the target and activates objectToHide,
 * and Hide clears it and deactivates.
 */
using System;
using UnityLibrary.Additions;

namespace UnityLibrary.View
{
  /// <summary>
  /// BaseTargetViewer.
  /// </summary>
  public abstract class BaseTargetViewer<TTarget> : Viewer, ITargetViewer where TTarget : class
  {
    Type ITargetViewer.TargetType
    {
      get { return typeof(TTarget); }
    }

    bool ITargetViewer.HideOnAwake
    {
      get { return this.hideOnAwake; }
    }

    /// <summary>
    /// The as cast turns a target of any other type into null, so the viewer is still shown but
    /// with no Target.
    /// </summary>
    void ITargetViewer.Show(object target)
    {
      this.Show(target as TTarget);
    }

    protected TTarget Target { get; set; }

    public virtual void Show(TTarget target)
    {
      this.Target = target;

      this.CheckObjectToHide();
      GameObjectHelper.SetActive(this.objectToHide, true);
    }

    public virtual void Hide()
    {
      this.Target = null;

      this.CheckObjectToHide();
      GameObjectHelper.SetActive(this.objectToHide, false);
    }
  }
}
