/*
 * Keeps an energy count in the shared persistent pouch and refills it from real elapsed time: one
 * unit per 1200 seconds while the count is below the cap of 10. UpdateTime turns the time since
 * lastDateTime into whole units and carries the remainder in passedSeconds, which TimeLeft and
 * Save both read.
 */
using System;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;

namespace GoopEscape.Logic
{
	public sealed class EnergyController : ISaveLoad, IService
	{
		private const float RESTORE_TIME = 1200F;
		private const int MAX_ENERGY_COUNT = 10;
		public Action<int> EnergyChanged;

		private float passedSeconds;
		private IPouch<int> pouch;
		private string lastTimeKey = "lastTime";
		private DateTime lastDateTime = DateTime.UtcNow;

		#region property

		public int Count
		{
			get
			{
				if (pouch != null)
				{
					return pouch.GetResource((int)PouchKeys.Energy);
				}
				return 0;
			}
		}

		public TimeSpan TimeLeft
		{
			get
			{
				return GetTime(RESTORE_TIME - passedSeconds);
			}
		}

		#region IService implementation

		public Type ServiceType
		{
			get
			{
				return GetType();
			}
		}

		#endregion

		#endregion

		#region constructors
		public EnergyController()
		{
			pouch = Container.Get<PersistIntPouch>();
			if (pouch != null && !pouch.HasResource((int)PouchKeys.Energy))
			{
				pouch.AddResource((int)PouchKeys.Energy);
				pouch.SetMaxResourceCount((int)PouchKeys.Energy, MAX_ENERGY_COUNT);
				pouch.TryIncreaseResource((int)PouchKeys.Energy, MAX_ENERGY_COUNT);
				pouch.ResourceCountChanged += OnPouch;
			}
		}
		#endregion

		#region public

		public void UpdateTime()
		{
			if (pouch == null)
			{
				return;
			}

			if (pouch.GetResource((int)PouchKeys.Energy) < MAX_ENERGY_COUNT)
			{
				// Example: 100 seconds carried plus 2500 elapsed gives 2600, so 2 units are added
				// and 200 seconds carry over.
				passedSeconds += (float)(DateTime.UtcNow - lastDateTime).TotalSeconds;
				var restoredAmount = (int)(passedSeconds / RESTORE_TIME);
				passedSeconds = passedSeconds % RESTORE_TIME;
				pouch.TryIncreaseResource((int)PouchKeys.Energy, restoredAmount);
			}
			else
			{
				// At the cap no progress builds up, so a new refill interval starts only once
				// energy drops below it.
				passedSeconds = 0;
			}
			lastDateTime = DateTime.UtcNow;
		}

		private TimeSpan GetTime(float seconds)
		{
			if (seconds <= 0)
			{
				return TimeSpan.Zero;
			}

			// Example: 900 seconds left gives s 0, m 15, h 0, which is 15:00. A fractional second
			// rounds up, so 1199.5 yields 19 minutes and 60 seconds, which TimeSpan treats as
			// 20:00.
			var s = Mathf.CeilToInt(seconds % 60);
			var m = (int)(seconds / 60);
			var h = (int)(seconds / 3600);

			return new TimeSpan(h, m, s);
		}

		#endregion

		private void OnPouch(int id, int count)
		{
			if (id == (int)PouchKeys.Energy)
			{
				EventSender.SendEvent(EnergyChanged, count);
			}
		}

		#region implementation

		#region ISaveLoad implementation

		public System.Collections.Generic.IEnumerable<string> GetDataKeys()
		{
			return new System.Collections.Generic.List<string>() { lastTimeKey
			};
		}

		public System.Collections.Hashtable Save()
		{
			var hashtable = new System.Collections.Hashtable();
			// The timestamp is now minus the partial progress, so the elapsed time that Load then
			// passes to UpdateTime includes the seconds already earned before saving.
			hashtable.Add(lastTimeKey, DateTime.UtcNow.AddSeconds(-passedSeconds).ToBinary().ToString());
			return hashtable;
		}

		public void Load(System.Collections.Hashtable saveData)
		{
			if (saveData.ContainsKey(lastTimeKey))
			{
				lastDateTime = DateTime.FromBinary(Convert.ToInt64(saveData[lastTimeKey]));
			}
			UpdateTime();
		}

		#endregion
		#endregion
	}
}
