/*
 * Common MonoBehaviour base holding the object that Show and Hide toggle, plus the hideOnAwake
 * flag read by ViewersController.
 */
using UnityEngine;
using UnityLibrary.Additions;

namespace UnityLibrary.View
{
  /// <summary>
  /// Viewer.
  /// </summary>
  public abstract class Viewer : MonoBehaviour
  {
    [SerializeField]
    protected GameObject objectToHide = null;

    [SerializeField]
    protected bool hideOnAwake = true;
    
    protected virtual void Awake()
    {
      this.CheckObjectToHide();
    }

    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// Also called from Show and Hide, so the fallback to this GameObject holds even if they run
    /// before Awake.
    /// </summary>
    protected void CheckObjectToHide()
    {
      if (this.objectToHide == null)
        this.objectToHide = this.gameObject;
    }
  }
}
