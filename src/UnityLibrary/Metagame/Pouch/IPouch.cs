/*
 * Declares a generic resource pouch keyed by integer ids, where TCount must be a value type
 * holding amounts. Resources are added, removed and checked by id, and they change through Try
 * methods that return a bool. A maximum can also be set, and it is a nullable TCount. Events
 * report changes to counts and maximums, a lack of a resource, and a resource reaching its
 * maximum.
 */
using System;
using System.Collections.Generic;

namespace UnityLibrary.Metagame.Pouch
{
    public interface IPouch<TCount> where TCount : struct
    {
        event Action<int, TCount> ResourceCountChanged;
        event Action<int, TCount?> ResourceMaxCountChanged;
        event Action<int, TCount> ResourceLack;
        event Action<int, TCount> ResourceAtMax;

        IEnumerable<int> ResourcesIds { get; }

        bool TryIncreaseResource(int id, TCount count);
        bool TryDecreaseResource(int id, TCount count);
        void AddResource(int id);
        bool HasResource(int id);
        void RemoveResource(int id);
        TCount GetResource(int id);
        TCount? GetMaxResourceCount(int id);
        void SetMaxResourceCount(int id, TCount? maxCount);
        void ClearResourcesOnly();
        void Clear();
    }
}
