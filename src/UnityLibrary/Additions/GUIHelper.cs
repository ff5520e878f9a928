using UnityEngine;
using UnityEngine.UI;

namespace UnityLibrary.Additions
{
  /// <summary>
  /// Null-safe helpers for UI elements.
  /// </summary>
  public static class GUIHelper
  {
    public static void SetImageColor(Image image, Color color)
    {
      if (image != null)
        image.color = color;
    }
  }
}
