/*
 * Defines a cherry achievement checked against hitNumberOfCherriesTotal in the shared
 * AchievementState. It is independent of level and reported only through CheckForAchievementKey.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement10 : AchievementBase
    {
        public Achievement10(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey10;
            SetAchievementText("Cherry Collector");
            SetAchievementDescriptionText("Eat at least 25 cherries");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            // Returns the key from 25 cherries upward and null below that.
            if (_achievementState.hitNumberOfCherriesTotal >= 25)
            {
                return _achievementKey;
            }
            return null;
        }

        public override string CheckForLevelAchievementKey(int levelNumber)
        {
            return null;
        }
    }
}
