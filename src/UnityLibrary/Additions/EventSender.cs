using System;

namespace UnityLibrary.Additions
{
  /// <summary>
  /// Raises a delegate only when something is subscribed, so a null event does nothing.
  /// </summary>
  public static class EventSender
  {
    public static void SendEvent(this Action action)
    {
      if (action != null)
        action();
    }

    public static void SendEvent<T>(this Action<T> action, T arg)
    {
      if (action != null)
        action(arg);
    }

    public static void SendEvent<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
    {
      if (action != null)
        action(arg1, arg2);
    }
  }
}
