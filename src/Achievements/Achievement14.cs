/*
 * Defines a jump-limit achievement for level 4. Unlike the collection achievements, it reports
 * only through CheckForLevelAchievementKey, and CheckForAchievementKey returns null.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement14 : AchievementBase
    {
        public Achievement14(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey14;
            SetAchievementText("Thrifty Hopper");
            SetAchievementDescriptionText("Don't jump more than 30 times\nin level 4");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            return null;
        }

        public override string CheckForLevelAchievementKey(int levelNumber)
        {
            // Passes at 30 jumps or fewer, so 30 returns the key and 31 returns null; zero jumps
            // also qualifies.
            if (levelNumber == 4 && _achievementState.numberOfJumps <= 30)
            {
                return _achievementKey;
            }
            return null;
        }
    }
}
