/*
 * Keeps the best score for each level, with one entry per level as long as entries are added only
 * through SetScore, plus a flag for whether that score has been uploaded.
 */
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Score
{
    public class LevelScore
    {
        public int Level { get; set; }
        public int Score { get; set; }
        public bool IsUploaded { get; set; }

        public LevelScore()
        {
        }
    }

    public class LevelScores : List<LevelScore>
    {
        /// <summary>
        /// Creates a zero-score entry for a new level, then keeps the score only if it is strictly
        /// higher and returns whether it was; for example, 120 over 100 returns true, and 100 again
        /// returns false.
        /// </summary>
        public bool SetScore(int level, int score)
        {
            bool isHigher = false;
            if (!Exists(x => x.Level == level))
            {
                Add(new LevelScore { Level = level });
            }
            var levelScore = Find(x => x.Level == level);
            if (score > levelScore.Score)
            {
                levelScore.Score = score;
                isHigher = true;
            }
            return isHigher;
        }

        /// <summary>
        /// Needs an existing entry: Find returns null for an unknown level, and the assignment then
        /// throws.
        /// </summary>
        public void SetUploaded(int level, bool isUploaded)
        {
            var levelScore = Find(x => x.Level == level);
            levelScore.IsUploaded = isUploaded;
        }
    }
}
