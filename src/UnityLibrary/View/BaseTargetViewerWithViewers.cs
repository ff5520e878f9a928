/*
 * Adds to a target viewer a list of child viewers cloned from a prefab into a grid layout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Extensions;

namespace UnityLibrary.View
{
  public abstract class BaseTargetViewerWithViewers<TTarget, TViewerPrefab> : BaseTargetViewer<TTarget>
      where TTarget : class
      where TViewerPrefab : MonoBehaviour
  {
    [SerializeField]
    private TViewerPrefab viewerPrefab = null;

    [SerializeField]
    protected GridLayoutGroup grid = null;

    protected readonly List<TViewerPrefab> viewers = new List<TViewerPrefab>();

    protected override void Awake()
    {
      base.Awake();

      this.Check("cueViewerPrefab", this.viewerPrefab != null);
      this.Check("grid", this.grid != null);
    }

    /// <summary>
    /// Appends count new instances under the grid, each with its local transform reset. Existing
    /// entries are kept, so repeated calls grow the list. A count of zero or less, or a missing
    /// prefab, creates nothing.
    /// </summary>
    protected void CreateViewers(int count)
    {
      if (count <= 0 || this.viewerPrefab == null)
        return;

      for (var i = 0; i < count; i++)
      {
        var viewer = UnityEngine.Object.Instantiate(this.viewerPrefab) as TViewerPrefab;
        viewer.transform.SetParent(this.grid.transform);
        viewer.transform.ResetLocal();

        this.viewers.Add(viewer);
      }
    }
  }
}
