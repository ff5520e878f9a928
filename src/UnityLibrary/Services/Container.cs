/*
 * Holds one service per Type in a static dictionary shared by the whole program, keyed by each
 * service's own ServiceType rather than by the generic argument. Add refuses duplicates and
 * AddOrReplace overwrites them. Get looks up typeof(T). Clear disposes every IDisposable service
 * before emptying the map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityLibrary.Services
{
  /// <summary>
  /// Container.
  /// </summary>
  public static class Container
  {
    private static readonly Dictionary<Type, IService> services = new Dictionary<Type, IService>();

    public static IEnumerable<IService> Services
    {
      get { return services.Values; }
    }

    /// <summary>
    /// On a duplicate ServiceType, the existing service stays and only an error is logged.
    /// </summary>
    public static void Add<T>(T service) where T : IService
    {
      var serviceType = service.ServiceType;
      if (services.ContainsKey(serviceType))
      {
        Debug.LogError(string.Format("Container: failed add new service (type={0}, obj={1}) to the container due to services (type={0}, obj={2}) already exist. Use AddOrReplace method if you want change old service.",
          serviceType, service, services[serviceType]));
      }
      else
      {
        services.Add(serviceType, service);
        Debug.Log(string.Format("Container: object (type={0}, obj={1}) succeffully added to the container.", serviceType, service));
      }
    }

    /// <summary>
    /// The old entry is removed without being disposed before the new one is stored.
    /// </summary>
    public static void AddOrReplace<T>(T service) where T : IService
    {
      var serviceType = service.ServiceType;
      if (services.ContainsKey(serviceType))
      {
        var oldService = services[serviceType];
        services.Remove(serviceType);
        Debug.Log(string.Format("Container: service (type={0}, obj={1}) replaced by service (type={0}, obj={2}).", serviceType, oldService, service));
      }
      else
      {
        Debug.Log(string.Format("Container: service (type={0}, obj={1}) succeffully added to the container.", serviceType, service));
      }

      services.Add(serviceType, service);
    }

    /// <summary>
    /// Finds a service only if it was registered with a ServiceType equal to T. A stored object
    /// that is not a T comes back null through the as cast. A missing one logs an error and returns
    /// null.
    /// </summary>
    public static T Get<T>() where T : class, IService
    {
      var type = typeof(T);

      if (services.ContainsKey(type))
        return services[type] as T;

      Debug.LogError(string.Format("Container: service {0} isn't exist in the container.", type));
      return default(T);
    }

    /// <summary>
    /// The fallback is returned but not stored in the container.
    /// </summary>
    public static T Get<T>(T defaultService) where T : class, IService
    {
      var type = typeof(T);

      if (services.ContainsKey(type))
        return services[type] as T;

      Debug.LogWarning(string.Format("Container: service {0} isn't exist in the container.", type));
      return defaultService;
    }

    public static bool Contains(Type type)
    {
      return services.ContainsKey(type);
    }

    public static bool Contains<T>() where T : IService
    {
      return services.ContainsKey(typeof(T));
    }

    /// <summary>
    /// Removal does not dispose the service, and a missing type is ignored without a log.
    /// </summary>
    public static void Remove<T>() where T : IService
    {
      var type = typeof(T);

      if (services.ContainsKey(type))
      {
        services.Remove(type);
        Debug.Log(string.Format("Container: service {0} removed.", type));
      }
    }

    /// <summary>
    /// Disposes each IDisposable service, then removes all entries, including those that are not
    /// disposable.
    /// </summary>
    public static void Clear()
    {
      IDisposable service = null;

      foreach (var serv in services.Values)
      {
        service = serv as IDisposable;
        if (service != null)
          service.Dispose();
      }

      services.Clear();
      Debug.Log("Container: all services removed.");
    }
  }
}
