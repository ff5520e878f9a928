/*
 * Singleton relay that turns show and hide requests into events. It holds no viewers itself, so a
 * request reaches only the handlers subscribed at that moment, such as ViewersController.
 */
using System;
using UnityLibrary.Additions;

namespace UnityLibrary.View
{
  /// <summary>
  /// Displayer.
  /// </summary>
  public sealed class Displayer : Singletone<Displayer>
  {
    public event Action<object, IViewerTarget> DisplayTargetViewer = (a, b) => { };
    public event Action<Type> DisplayViewer = a => { };
    public event Action<Type> HideViewer = a => { };
    public event Action<object> HideTargetViewer = a => { };

    /// <summary>
    /// Sends the target with a null IViewerTarget, so receivers pick the viewer from the target's
    /// runtime type.
    /// </summary>
    public void Display(object target)
    {
      EventSender.SendEvent(this.DisplayTargetViewer, target, null);
    }

    /// <summary>
    /// Sends a null object, so receivers take both the type and the object from the IViewerTarget.
    /// </summary>
    public void DisplayViewerWithTarget(IViewerTarget target)
    {
      EventSender.SendEvent(this.DisplayTargetViewer, null, target);
    }

    public void Display(Type viewerType)
    {
      EventSender.SendEvent(this.DisplayViewer, viewerType);
    }

    public void Hide(Type viewerType)
    {
      EventSender.SendEvent(this.HideViewer, viewerType);
    }

    public void Hide(object target)
    {
      EventSender.SendEvent(this.HideTargetViewer, target);
    }
  }
}
