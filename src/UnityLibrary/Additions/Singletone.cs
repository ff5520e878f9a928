namespace UnityLibrary.Additions
{
  /// <summary>
  /// Base of the plain-class singletons: one T per process, made on first use of Instance.
  /// </summary>
  public abstract class Singletone<T> where T : class, new()
  {
    private static T instance;

    public static T Instance
    {
      get { return instance ?? (instance = new T()); }
    }
  }
}
