/*
 * Loads and saves every container service that implements ISaveLoad through one PlayerIO database
 * object. LoadAllData must run before SaveAllData, because it is the only place databaseObject is
 * set.
 */
using PlayerIOClient;
using System;
using System.Collections;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Services;

namespace GoopEscape.Logic
{
	public class SaveLoadService : IService
	{
		#region Fields

		private DatabaseObject databaseObject;

		#endregion

		#region Properties

		#region IService

		public Type ServiceType
		{
			get
			{
				return GetType();
			}
		}

		#endregion

		public bool IsLoadedData { get; private set; }

		#endregion

		#region Constructors

		public SaveLoadService()
		{}

		#endregion

		#region Methods

		public void LoadAllData(DatabaseObject dbo)
		{
			databaseObject = dbo;
			foreach (IService service in Container.Services)
			{
				ISaveLoad saveLoadObj = service as ISaveLoad;
				if (saveLoadObj != null)
				{
					Load(saveLoadObj);
				}
			}

			IsLoadedData = true;
		}

		public void SaveAllData()
		{
			foreach (IService service in Container.Services)
			{
				ISaveLoad saveLoadObj = service as ISaveLoad;
				if (saveLoadObj != null)
				{
					Save(saveLoadObj);
				}
			}

			// Values are first written to the object and then persisted with one Save call after
			// all services.
			databaseObject.Save();
		}

		private void Load(ISaveLoad obj)
		{
			Hashtable hashtable = new Hashtable();
			// Only keys present in the database reach the table, so each object's Load receives
			// only stored keys.
			foreach (string key in obj.GetDataKeys())
			{
				if (databaseObject.Contains(key))
				{
					object value = null;
					databaseObject.TryGetValue(key, out value);
					hashtable.Add(key, value);
				}
			}

			obj.Load(hashtable);
		}

		private void Save(ISaveLoad obj)
		{
			Hashtable hash = obj.Save();
			foreach (var key in hash.Keys)
			{
				if (hash[key] == null)
				{
					continue;
				}
				// Byte arrays and DatabaseArray values are stored as they are. Everything else,
				// numbers included, is stored as text, so readers such as the pouch convert
				// numbers back from text.
				if (hash[key].GetType() == typeof(byte[]))
				{
					databaseObject.Set(key.ToString(), hash[key] as byte[]);
				}
				else if (hash[key].GetType() == typeof(DatabaseArray))
				{
					databaseObject.Set(key.ToString(), hash[key] as DatabaseArray);
				}
				else
				{
					databaseObject.Set(key.ToString(), hash[key].ToString());
				}
			}
		}

		#endregion

	}
}
