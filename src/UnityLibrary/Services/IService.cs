/*
 * Services expose a ServiceType property returning a System.Type.
 */
using System;

namespace UnityLibrary.Services
{
    public interface IService
    {
        Type ServiceType { get; }
    }
}
