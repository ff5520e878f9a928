/*
 * Checks the registration rules of the service Container: a service is stored under the type it
 * reports, a second service of the same type is ignored, and Get with a default falls back only
 * while nothing of that type is registered.
 */
using GoopEscape.Logic;
using UnityLibrary.Services;
using Xunit;

namespace GoopEscape.Tests.Rules
{
    public class ContainerTests : GameTest
    {
        [Fact]
        public void AServiceIsFoundOnlyUnderTheTypeItReports()
        {
            // Achievements registers under IAchivements, so a lookup by its concrete class finds
            // nothing.
            Container.Add(new Achievements());

            Assert.IsType<Achievements>(Container.Get<IAchivements>());
            Assert.False(Container.Contains<Achievements>());
            Assert.Null(Container.Get<Achievements>());
        }

        [Fact]
        public void ASecondServiceOfTheSameTypeIsRejected()
        {
            var first = new PlayerProfile();
            Container.Add(first);
            // The duplicate is dropped, so the first instance stays registered and only one
            // service exists.
            Container.Add(new PlayerProfile());

            Assert.Same(first, Container.Get<PlayerProfile>());
            Assert.Single(Container.Services);
        }

        [Fact]
        public void TheDefaultIsGivenOnlyWhileTheTypeIsMissing()
        {
            var fallback = new PlayerProfile();
            // With no PlayerProfile registered, Get hands back the argument itself.
            Assert.Same(fallback, Container.Get(fallback));

            var registered = new PlayerProfile();
            Container.Add(registered);
            // Once a profile is registered, the default argument is ignored.
            Assert.Same(registered, Container.Get(fallback));
        }
    }
}
