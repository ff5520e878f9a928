/*
 * Checks the pouch's rules for resource counts. An IntPouch is built with its resource ids, and a
 * cap can be set for each id. Adding past the cap fills the count to the cap and raises
 * ResourceAtMax with the surplus. Taking more than there is changes nothing and raises
 * ResourceLack with the shortfall. PersistIntPouch loads counts by resource name, given either as
 * text or as a number, and keeps the cap afterwards.
 */
using System.Collections;
using GoopEscape.Logic;
using UnityLibrary.Metagame.Pouch;
using Xunit;

namespace GoopEscape.Tests.Rules
{
    public class PouchTests : GameTest
    {
        [Fact]
        public void AddingPastTheCapFillsToTheCapAndReportsTheSurplus()
        {
            IPouch<int> pouch = new IntPouch(new[] { 0 });
            // Resource 0 is capped at 10.
            pouch.SetMaxResourceCount(0, 10);
            var surplus = 0;
            pouch.ResourceAtMax += (id, count) => surplus = count;

            Assert.True(pouch.TryIncreaseResource(0, 7));
            // 7 + 5 = 12 is over the cap, so the call returns false, yet the count is still filled
            // to 10 and the surplus of 2 is reported.
            Assert.False(pouch.TryIncreaseResource(0, 5));

            Assert.Equal(10, pouch.GetResource(0));
            Assert.Equal(2, surplus);
        }

        [Fact]
        public void TakingMoreThanThereIsTakesNothingAndReportsTheShortfall()
        {
            IPouch<int> pouch = new IntPouch(new[] { 3 });
            // Resource 3 now holds 3.
            pouch.TryIncreaseResource(3, 3);
            var shortfall = 0;
            pouch.ResourceLack += (id, count) => shortfall = count;

            // Asking for 5 out of 3 fails, leaves the count at 3 and reports a shortfall of 2.
            Assert.False(pouch.TryDecreaseResource(3, 5));
            Assert.Equal(3, pouch.GetResource(3));
            Assert.Equal(2, shortfall);

            // Taking exactly what there is succeeds and brings the count down to 0.
            Assert.True(pouch.TryDecreaseResource(3, 3));
            Assert.Equal(0, pouch.GetResource(3));
        }

        [Fact]
        public void ALoadedCountKeepsTheResourcesCap()
        {
            IPouch<int> pouch = new PersistIntPouch();
            pouch.AddResource((int)PouchKeys.Energy);
            pouch.SetMaxResourceCount((int)PouchKeys.Energy, 10);

            ((PersistIntPouch)pouch).Load(new Hashtable { { "Energy", "4" } });
            Assert.Equal(4, pouch.GetResource((int)PouchKeys.Energy));

            pouch.TryIncreaseResource((int)PouchKeys.Energy, 20);
            // 4 + 20 is cut to the cap of 10, which the load left in place.
            Assert.Equal(10, pouch.GetResource((int)PouchKeys.Energy));

            // A count the record holds as a number loads as well as one held as text.
            ((PersistIntPouch)pouch).Load(new Hashtable { { "Energy", 6 } });
            Assert.Equal(6, pouch.GetResource((int)PouchKeys.Energy));
        }
    }
}
