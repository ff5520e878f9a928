/*
 * Indexes the viewers found among its children and shows or hides them in answer to Displayer
 * events. Target viewers are keyed by the type of target they show, and simple viewers by their
 * own class. Every lookup needs an exact type match. It subscribes in Awake and unsubscribes in
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Extensions;

namespace UnityLibrary.View
{
  /// <summary>
  /// ViewersController.
  /// </summary>
  public class ViewersController : MonoBehaviour
  {
    private readonly Dictionary<Type, ITargetViewer> targetViewers = new Dictionary<Type, ITargetViewer>();
    private readonly Dictionary<Type, IViewer> simpleViewers = new Dictionary<Type, IViewer>();

    private void Awake()
    {
      // When several viewers share a target type, the first one found is kept, but each one is
      // hidden if its HideOnAwake is set.
      foreach (var viewer in this.gameObject.GetGenericComponentsInChildren<ITargetViewer>())
      {
        if (!this.targetViewers.ContainsKey(viewer.TargetType))
          this.targetViewers.Add(viewer.TargetType, viewer);

        if (viewer.HideOnAwake)
          viewer.Hide();
      }

      foreach (var viewer in this.gameObject.GetGenericComponentsInChildren<IViewer>())
      {
        // The second condition compares a viewer's class with the target-type keys collected
        // above.
        if (!this.simpleViewers.ContainsKey(viewer.GetType()) && !this.targetViewers.ContainsKey(viewer.GetType()))
          this.simpleViewers.Add(viewer.GetType(), viewer);

        if (viewer.HideOnAwake)
          viewer.Hide();
      }

      Displayer.Instance.DisplayTargetViewer += this.OnDisplayTargetViewer;
      Displayer.Instance.HideViewer += this.OnSomethingNeedToHide;
      Displayer.Instance.DisplayViewer += this.OnDisplaySimpleViewer;
      Displayer.Instance.HideTargetViewer += this.OnHideTargetViewer;
    }

    private void OnDestroy()
    {
      Displayer.Instance.DisplayTargetViewer -= this.OnDisplayTargetViewer;
      Displayer.Instance.HideViewer -= this.OnSomethingNeedToHide;
      Displayer.Instance.DisplayViewer -= this.OnDisplaySimpleViewer;
      Displayer.Instance.HideTargetViewer -= this.OnHideTargetViewer;
    }
    
    /// <summary>
    /// An IViewerTarget overrides obj and supplies both the type and the object. Otherwise the
    /// runtime type of obj picks the viewer. With neither, nothing happens.
    /// </summary>
    private void OnDisplayTargetViewer(object obj, IViewerTarget viewerTarget)
    {
      ITargetViewer viewer = null;
      Type type = null;
      object target = obj;

      if (viewerTarget != null)
      {
        type = viewerTarget.TargetType;
        target = viewerTarget.Target;
      }
      else if (obj != null)
        type = obj.GetType();

      if (type != null && this.targetViewers.TryGetValue(type, out viewer))
        viewer.Show(target);
    }

    private void OnDisplaySimpleViewer(Type type)
    {
      IViewer viewer = null;
      if (this.simpleViewers.TryGetValue(type, out viewer))
        viewer.Show();
    }

    /// <summary>
    /// The type is tried as a target type first and only then as a simple viewer class.
    /// </summary>
    private void OnSomethingNeedToHide(Type t)
    {
      ITargetViewer viewer = null;
      if (this.targetViewers.TryGetValue(t, out viewer))
      {
        viewer.Hide();
      }
      else
      {
        IViewer simpleViewer = null;
        if (this.simpleViewers.TryGetValue(t, out simpleViewer))
          simpleViewer.Hide();
      }
    }

    /// <summary>
    /// Hides the viewer registered for obj's runtime type, even if it currently shows a different
    /// object of that type.
    /// </summary>
    private void OnHideTargetViewer(object obj)
    {
      ITargetViewer viewer = null;

      Type type = null;
      if (obj != null)
        type = obj.GetType();

      if (type != null && this.targetViewers.TryGetValue(type, out viewer))
        viewer.Hide();
    }
  }
}
