/*
 * A viewer that shows a given target object and declares a TargetType.
 */
using System;

namespace UnityLibrary.View
{
    public interface ITargetViewer
    {
        Type TargetType { get; }
        bool HideOnAwake { get; }
        
        void Show(object target);
        void Hide();
    }
}
