using System;

namespace ValviLix.UnityTimers
{
  /// <summary>
  /// Raises timer events only when something is subscribed.
  /// </summary>
  public static class TimersHelper
  {
    public static void SendEvent(Action action)
    {
      if (action != null)
        action();
    }

    public static void SendEvent(Action<float> action, float time)
    {
      if (action != null)
        action(time);
    }
  }
}
