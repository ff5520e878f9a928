/*
 * Checks how EnergyController restores energy while the game is closed. Load takes the saved time
 * as text in DateTime.ToBinary form and credits one point per 20 minutes, up to a cap of ten. Save
 * carries the part of a point already waited, so a relaunched controller resumes the countdown
 * instead of starting it over.
 */
using System;
using System.Collections;
using GoopEscape.Logic;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;
using Xunit;

namespace GoopEscape.Tests.Rules
{
    public class EnergyTests : GameTest
    {
        [Fact]
        public void OfflineTimeGivesAPointPerTwentyMinutesUpToTen()
        {
            StartGame();
            IPouch<int> pouch = Container.Get<PersistIntPouch>();
            var energy = Container.Get<EnergyController>();
            Assert.Equal(10, energy.Count);
            // This leaves 10 - 6 = 4 points.
            pouch.TryDecreaseResource((int)PouchKeys.Energy, 6);

            // Saved 2500 s ago: two points, and 100 s already run towards the next.
            energy.Load(SavedAt(DateTime.UtcNow.AddSeconds(-2500)));
            // 2500 s is two 1200 s points plus 100 s, so 4 + 2 = 6.
            Assert.Equal(6, energy.Count);
            // The next point is 1200 - 100 = 1100 s away, which is 18 min 20 s.
            Assert.Equal(new TimeSpan(0, 18, 20), energy.TimeLeft);

            // Saved five hours ago: fifteen points are due, but energy stops at ten.
            energy.Load(SavedAt(DateTime.UtcNow.AddHours(-5)));
            // 18000 s would give fifteen points, but 4 + 15 is cut to the cap of ten.
            Assert.Equal(10, energy.Count);
        }

        [Fact]
        public void SavedTimeCarriesThePartOfAPointAlreadyWaited()
        {
            StartGame();
            var energy = Container.Get<EnergyController>();
            ((IPouch<int>)Container.Get<PersistIntPouch>()).TryDecreaseResource((int)PouchKeys.Energy, 1);
            // 1000 s is short of one 1200 s point, so no point is added and the count stays at 9.
            energy.Load(SavedAt(DateTime.UtcNow.AddSeconds(-1000)));

            var saved = energy.Save();
            Relaunch();
            ((IPouch<int>)Container.Get<PersistIntPouch>()).TryDecreaseResource((int)PouchKeys.Energy, 1);
            var next = Container.Get<EnergyController>();
            next.Load(saved);

            Assert.Equal(9, next.Count);
            // The 1000 s already waited carries over through the save, leaving 1200 - 1000 = 200
            // s, which is 3 min 20 s.
            Assert.Equal(new TimeSpan(0, 3, 20), next.TimeLeft);
        }

        private static Hashtable SavedAt(DateTime time)
        {
            // SaveLoadService hands every saved value back as text.
            return new Hashtable { { "lastTime", time.ToBinary().ToString() } };
        }
    }
}
