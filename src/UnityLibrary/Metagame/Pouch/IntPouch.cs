/*
 * Keeps a list of resources keyed by int id, each with a count and an optional cap, and exposes
 * them only through the explicit IPouch<int> members. Increases clamp at the cap, and decreases
 * refuse to go below the current count. A successful change raises ResourceCountChanged with the
 * new total. A clamped increase also raises ResourceAtMax with the overflow, and a refused
 * decrease raises ResourceLack with the shortfall. Each lookup scans the list by id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityLibrary.Additions;

namespace UnityLibrary.Metagame.Pouch
{
  /// <summary>
  /// Pouch структура хранящая количество(int) определенных ресурсов(int).
  /// </summary>
  public class IntPouch : IPouch<int>
  {
    /// <summary>
    /// One entry of the pouch; a null MaxCount means the count has no upper limit.
    /// </summary>
    protected sealed class IntPouchResource
    {
      private int count;
      private int? maxCount;

      public IntPouchResource(int id, int count) : this(id, count, null)
      {
      }

      private int id = -1;

      public IntPouchResource(int id, int count, int? maxCount)
      {
        this.id = id;
        this.count = count;
        this.maxCount = maxCount;
      }

      // ================ Properties ================

      public int Id
      {
        get { return this.id; }
      }

      public int Count
      {
        get { return this.count; }
        set { this.count = value; }
      }

      public int? MaxCount
      {
        get { return this.maxCount; }
        set { this.maxCount = value; }
      }
    }

    /// <summary>
    /// Holds at most one entry per id, since every add path looks the id up first.
    /// </summary>
    protected readonly List<IntPouchResource> resources = new List<IntPouchResource>();

    // ================ Constructors ================

    public IntPouch()
    {
    }

    /// <summary>
    /// Registers each id with a count of zero and no cap.
    /// </summary>
    public IntPouch(IEnumerable<int> resourceIds)
    {
      foreach (var id in resourceIds)
        AddResource(id, 0);
    }

    /// <summary>
    /// A later pair with a key already seen overwrites the earlier count, because AddResource
    /// replaces existing entries.
    /// </summary>
    public IntPouch(IEnumerable<UnityKeyValuePair<int, int>> resources)
    {
      foreach (var r in resources)
        AddResource(r.Key, r.Value);
    }

    /// <summary>
    /// Each resource takes its cap from the maxValues pair with the same key. When no matching pair
    /// is found, or the pair's value is null, the resource is added without a cap.
    /// </summary>
    public IntPouch(IEnumerable<UnityKeyValuePair<int, int>> resources, IEnumerable<UnityKeyValuePair<int, int?>> maxValues)
    {
      foreach (var r in resources)
      {
        var pair = r;
        var max = maxValues.FirstOrDefault(p => p.Key == pair.Key);
        if (max != null)
          AddResource(pair.Key, pair.Value, max.Value);
        else
          AddResource(pair.Key, pair.Value);
      }
    }

    // ================ IPouch<int> ================

    event System.Action<int, int> IPouch<int>.ResourceCountChanged
    {
      add { ResourceCountChanged += value; }
      remove { ResourceCountChanged -= value; }
    }

    /// <summary>
    /// This event and the three below start with an empty handler, so they hold a delegate even
    /// before anyone subscribes.
    /// </summary>
    private event System.Action<int, int> ResourceCountChanged = (a, b) => { };

    event System.Action<int, int?> IPouch<int>.ResourceMaxCountChanged
    {
      add { ResourceMaxCountChanged += value; }
      remove { ResourceMaxCountChanged -= value; }
    }

    private event System.Action<int, int?> ResourceMaxCountChanged = (a, b) => { };

    event System.Action<int, int> IPouch<int>.ResourceLack
    {
      add { ResourceLack += value; }
      remove { ResourceLack -= value; }
    }

    private event System.Action<int, int> ResourceLack = (a, b) => { };

    event System.Action<int, int> IPouch<int>.ResourceAtMax
    {
      add { ResourceAtMax += value; }
      remove { ResourceAtMax -= value; }
    }

    private event System.Action<int, int> ResourceAtMax = (a, b) => { };

    IEnumerable<int> IPouch<int>.ResourcesIds
    {
      get { return this.resources.Select(i => i.Id); }
    }

    /// <summary>
    /// With a cap, the free space is MaxCount minus Count. If the request fits, it is added and
    /// true is returned. Otherwise the count is set to the cap, ResourceAtMax gets the part that
    /// did not fit, and false is returned. Example: cap 10, count 7, request 5 gives space 3, so
    /// the count becomes 10 and ResourceAtMax reports 2. An unknown id logs a warning and returns
    /// false.
    /// </summary>
    bool IPouch<int>.TryIncreaseResource(int id, int count)
    {
      var resource = this.resources.FirstOrDefault(r => r.Id == id);
      if (resource != null)
      {
        if (resource.MaxCount.HasValue)
        {
          var possibleSpace = resource.MaxCount.Value - resource.Count;
          if (possibleSpace - count >= 0)
          {
            resource.Count += count;
            EventSender.SendEvent(this.ResourceCountChanged, resource.Id, resource.Count);
            return true;
          }
          else
          {
            resource.Count = resource.MaxCount.Value;
            EventSender.SendEvent(this.ResourceCountChanged, resource.Id, resource.Count);
            EventSender.SendEvent(this.ResourceAtMax, resource.Id, count - possibleSpace);
            return false;
          }
        }
        else
        {
          resource.Count += count;
          EventSender.SendEvent(this.ResourceCountChanged, resource.Id, resource.Count);
          return true;
        }
      }

      Debug.LogWarning(string.Format("IntPouch: resource {0} isn't exest in pouch!", id));
      return false;
    }

    /// <summary>
    /// Removes only when the whole amount is present; otherwise nothing changes and ResourceLack
    /// reports the shortfall, so count 3 and request 5 reports 2.
    /// </summary>
    bool IPouch<int>.TryDecreaseResource(int id, int count)
    {
      var resource = this.resources.FirstOrDefault(r => r.Id == id);
      if (resource != null)
      {
        if (resource.Count >= count)
        {
          resource.Count -= count;
          EventSender.SendEvent(this.ResourceCountChanged, resource.Id, resource.Count);
          return true;
        }

        EventSender.SendEvent(this.ResourceLack, resource.Id, count - resource.Count);
        return false;
      }

      Debug.LogWarning(string.Format("IntPouch: resource {0} isn't exest in pouch!", id));
      return false;
    }

    /// <summary>
    /// Unlike the protected overload, this adds only a missing id, with count zero and no cap, and
    /// raises no event.
    /// </summary>
    void IPouch<int>.AddResource(int id)
    {
      if (this.resources.All(r => r.Id != id))
        this.resources.Add(new IntPouchResource(id, 0));
    }

    bool IPouch<int>.HasResource(int id)
    {
      return this.resources.Any(r => r.Id == id);
    }

    void IPouch<int>.RemoveResource(int id)
    {
      this.resources.RemoveAll(r => r.Id == id);
    }

    int IPouch<int>.GetResource(int id)
    {
      var resource = this.resources.FirstOrDefault(r => r.Id == id);
      if (resource != null)
        return resource.Count;

      return 0;
    }

    /// <summary>
    /// An unknown id returns 0, while a known resource without a cap returns null.
    /// </summary>
    int? IPouch<int>.GetMaxResourceCount(int id)
    {
      var resource = this.resources.FirstOrDefault(r => r.Id == id);
      if (resource != null)
        return resource.MaxCount;

      return 0;
    }

    /// <summary>
    /// Setting the cap leaves the current count as it is. An unknown id is ignored and no event is
    /// raised.
    /// </summary>
    void IPouch<int>.SetMaxResourceCount(int id, int? maxCount)
    {
      var resource = this.resources.FirstOrDefault(r => r.Id == id);
      if (resource != null)
      {
        resource.MaxCount = maxCount;
        EventSender.SendEvent(this.ResourceMaxCountChanged, resource.Id, resource.MaxCount);
      }
    }

    /// <summary>
    /// Keeps every entry and its cap, zeroes each count and raises ResourceCountChanged once per
    /// resource.
    /// </summary>
    void IPouch<int>.ClearResourcesOnly()
    {
      foreach (var resource in this.resources)
      {
        resource.Count = 0;
        EventSender.SendEvent(this.ResourceCountChanged, resource.Id, resource.Count);
      }
    }

    /// <summary>
    /// Drops all entries without raising any event.
    /// </summary>
    void IPouch<int>.Clear()
    {
      this.resources.Clear();
    }

    protected void AddResource(IntPouchResource resource)
    {
      AddResource(resource.Id, resource.Count, resource.MaxCount);
    }

    /// <summary>
    /// Overwrites both the count and the cap of an existing id, so passing no cap removes a
    /// previous one. In either branch, ResourceCountChanged reports the new count.
    /// </summary>
    protected void AddResource(int id, int count, int? maxCount = null)
    {
      var resource = this.resources.FirstOrDefault(r => r.Id == id);
      if (resource != null)
      {
        resource.Count = count;
        resource.MaxCount = maxCount;
        EventSender.SendEvent(this.ResourceCountChanged, resource.Id, resource.Count);
      }
      else
      {
        this.resources.Add(new IntPouchResource(id, count, maxCount));
        EventSender.SendEvent(this.ResourceCountChanged, id, count);
      }
    }
  }
}
