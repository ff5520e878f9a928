/*
 * Calculate turns a step count into stars. ManualStarController and MultiplierStarController agree
 * on 0 stars for no steps and 3 stars up to 5 steps, but differ on where 2 stars end.
 */
using System.Linq;
using GoopEscape.Logic.StarRating;
using UnityEngine;
using Xunit;

namespace GoopEscape.Tests.Rules
{
    /// <summary>Both controllers with the limits a level gets by default (three stars up to 5 steps).</summary>
    public class StarControllerTests : GameTest
    {
        [Fact]
        public void ManualStarsGiveTwoStarsUpToTenSteps()
        {
            StarController stars = new GameObject("level").AddComponent<ManualStarController>();

            // 0 steps give 0 stars, 1 to 5 give 3, 6 to 10 give 2, and 11 gives 1.
            Assert.Equal(new[] { 0, 3, 3, 2, 2, 1 }, new[] { 0, 1, 5, 6, 10, 11 }.Select(stars.Calculate));
        }

        [Fact]
        public void MultiplierStarsGiveTwoStarsUpToThreeTimesTheThreeStarSteps()
        {
            StarController stars = new GameObject("level").AddComponent<MultiplierStarController>();

            // -1 gives 0 stars, up to 5 gives 3, and up to 15, which is 3 times 5, gives 2; from
            // 16 on it gives 1.
            Assert.Equal(new[] { 0, 3, 2, 2, 1 }, new[] { -1, 5, 6, 15, 16 }.Select(stars.Calculate));
        }
    }
}
