using System.Collections.Generic;
using System.Linq;

namespace GoopEscape.Data.Levels
{
    /// <summary>
    /// The player's completed levels; a level that was never completed has no entry.
    /// </summary>
    public class LevelsManager
    {
        private readonly List<LevelData> levels;

        public LevelsManager() : this(new List<LevelData>())
        {
        }

        public LevelsManager(List<LevelData> levels)
        {
            this.levels = levels;
        }

        public IEnumerable<LevelData> Levels
        {
            get { return levels; }
        }

        /// <summary>
        /// 0 for a level never completed.
        /// </summary>
        public int GetStarsForLevel(int index)
        {
            var level = GetLevel(index);
            return level != null ? level.Stars : 0;
        }

        /// <summary>
        /// Keeps the best stars and the best score separately, so a replay never lowers either.
        /// </summary>
        public void LevelComplete(int index, int stars, int score)
        {
            var level = GetLevel(index);
            if (level == null)
            {
                levels.Add(new LevelData(index, stars, score));
                return;
            }

            if (stars > level.Stars)
            {
                level.Stars = stars;
            }

            if (score > level.Score)
            {
                level.Score = score;
            }
        }

        private LevelData GetLevel(int index)
        {
            return levels.FirstOrDefault(l => l.Index == index);
        }
    }
}
