/*
 * Checks that LevelsManager keeps the best stars and the best score of a replayed level
 * separately, in a single entry per level index.
 */
using GoopEscape.Data.Levels;
using Xunit;

namespace GoopEscape.Tests.Rules
{
    public class LevelsManagerTests : GameTest
    {
        [Fact]
        public void ReplaysKeepTheBestStarsAndTheBestScoreApart()
        {
            var levels = new LevelsManager();
            levels.LevelComplete(3, 2, 100);
            levels.LevelComplete(3, 3, 50);
            levels.LevelComplete(3, 1, 200);

            var level = Assert.Single(levels.Levels);
            // Three stars come from the second run, even though its score of 50 is the lowest.
            Assert.Equal(3, level.Stars);
            // The score of 200 comes from the third run, which earned only one star.
            Assert.Equal(200, level.Score);
            Assert.Equal(3, levels.GetStarsForLevel(3));
            // A level never completed reports 0 stars.
            Assert.Equal(0, levels.GetStarsForLevel(4));
        }
    }
}
