namespace GoopEscape.Data.Levels
{
    /// <summary>
    /// Best result of one completed level: its scene index, stars and score.
    /// </summary>
    public class LevelData
    {
        public LevelData(int index, int stars, int score)
        {
            this.Index = index;
            this.Stars = stars;
            this.Score = score;
        }

        public int Index { get; private set; }

        public int Stars { get; internal set; }

        public int Score { get; internal set; }
    }
}
