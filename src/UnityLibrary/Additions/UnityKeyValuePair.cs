using System;
using UnityEngine;

namespace UnityLibrary.Additions
{
  /// <summary>
  /// Serializable key-value pair; a class, so a missing pair in a lookup comes back as null.
  /// </summary>
  [Serializable]
  public class UnityKeyValuePair<TKey, TValue>
  {
    [SerializeField]
    private TKey key;

    [SerializeField]
    private TValue value;

    public TKey Key
    {
      get { return this.key; }
    }

    public TValue Value
    {
      get { return this.value; }
    }
  }
}
