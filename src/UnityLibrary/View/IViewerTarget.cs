/*
 * Exposes a target object together with a TargetType, as ITargetViewer also declares.
 */
using System;

namespace UnityLibrary.View
{
    public interface IViewerTarget
    {
        Type TargetType { get; }
        object Target { get; }
    }
}
