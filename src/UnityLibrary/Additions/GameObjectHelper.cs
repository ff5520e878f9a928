using UnityEngine;

namespace UnityLibrary.Additions
{
  /// <summary>
  /// Null-safe activation: a missing object or component is skipped.
  /// </summary>
  public static class GameObjectHelper
  {
    public static void SetActive(GameObject gameObject, bool active)
    {
      if (gameObject != null)
        gameObject.SetActive(active);
    }

    /// <summary>
    /// Toggles the whole GameObject the component sits on.
    /// </summary>
    public static void SetActive(Component component, bool active)
    {
      if (component != null)
        component.gameObject.SetActive(active);
    }
  }
}
