using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Additions;

namespace UnityLibrary.Extensions
{
  /// <summary>
  /// Extension methods for Unity objects and collections.
  /// </summary>
  public static class UnityExtensions
  {
    /// <summary>
    /// Logs that the field is missing or wrong when ok is false, as a warning or else as an error, and returns ok.
    /// </summary>
    public static bool Check(this MonoBehaviour behaviour, string field, bool ok, LogType logType = LogType.Error)
    {
      if (ok)
        return true;

      var message = string.Format("{0} ({1}): invalid value of '{2}'!", behaviour.GetType().Name, behaviour.name, field);
      if (logType == LogType.Warning)
        Debug.LogWarning(message);
      else
        Debug.LogError(message);

      return false;
    }

    /// <summary>
    /// Calls action after the given seconds through a coroutine on the behaviour, so StopAllCoroutines
    /// or disabling the behaviour cancels it.
    /// </summary>
    public static void DelayedCall(this MonoBehaviour behaviour, float seconds, Action action)
    {
      behaviour.StartCoroutine(DelayedCallRoutine(seconds, action));
    }

    private static IEnumerator DelayedCallRoutine(float seconds, Action action)
    {
      yield return new WaitForSeconds(seconds);

      EventSender.SendEvent(action);
    }

    /// <summary>
    /// Like GetComponent, but T may be an interface or a generic base class. Null when absent.
    /// </summary>
    public static T GetGenericComponent<T>(this GameObject gameObject)
    {
      return gameObject.GetComponents<Component>().OfType<T>().FirstOrDefault();
    }

    /// <summary>
    /// Like GetComponentsInChildren (active objects, this one included), but T may be an interface or a
    /// generic base class.
    /// </summary>
    public static IEnumerable<T> GetGenericComponentsInChildren<T>(this GameObject gameObject)
    {
      return gameObject.GetComponentsInChildren<Component>().OfType<T>();
    }

    public static T GetOrAddComponent<T>(this Component component) where T : Component
    {
      var result = component.GetComponent<T>();
      if (result == null)
        result = component.gameObject.AddComponent<T>();

      return result;
    }

    /// <summary>
    /// Local position zero, rotation identity, scale one.
    /// </summary>
    public static void ResetLocal(this Transform transform)
    {
      transform.localPosition = Vector3.zero;
      transform.localRotation = Quaternion.identity;
      transform.localScale = Vector3.one;
    }

    public static void SetText(this Text text, string value)
    {
      if (text != null)
        text.text = value;
    }

    /// <summary>
    /// Picks one element with UnityEngine.Random, so a set seed repeats the choice. Default when empty.
    /// </summary>
    public static T Random<T>(this IEnumerable<T> source)
    {
      var list = source.ToList();
      if (list.Count == 0)
        return default(T);

      return list[UnityEngine.Random.Range(0, list.Count)];
    }
  }
}
