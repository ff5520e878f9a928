/*
 * Persists the count of each registered pouch resource, keyed by the PouchKeys name of the
 * resource id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Additions;
using UnityLibrary.Services;

namespace GoopEscape.Logic
{
	public class PersistIntPouch : IntPouch, ISaveLoad, IService
	{
		#region Implemented Interfaces

		#region IService

		public Type ServiceType
		{
			get
			{
				return GetType();
			}
		}

		#endregion

		#region ISaveLoad

		public IEnumerable<string> GetDataKeys()
		{
			return resources.Select(r => ((PouchKeys)r.Id).ToString());
		}

		public Hashtable Save()
		{
			var hashtable = new Hashtable();
			foreach (var resource in resources)
			{
				// Keys are enum values here. SaveLoadService writes key.ToString(), which gives
				// the same names that GetDataKeys asks for.
				hashtable.Add((PouchKeys)resource.Id, resource.Count);
			}

			return hashtable;
		}

		public void Load(Hashtable saveData)
		{
			for (int i = 0; i < resources.Count; i++)
			{
				var type = resources[i].Id;
				var key = ((PouchKeys)type).ToString();
				// A missing key keeps the current count. Only resources already in the pouch are
				// restored, and each keeps its MaxCount.
				if (!saveData.ContainsKey(key))
				{
					continue;
				}
				// Takes the stored value as text or as a number; bad text throws.
				resources[i] = new IntPouch.IntPouchResource(type, System.Convert.ToInt32(saveData[key]), resources[i].MaxCount);
			}
		}

		#endregion

		#endregion
	}
}
