/*
 * Defines a level-specific bee achievement. It reads hitNumberOfBees from the shared
 * AchievementState and reports only through CheckForAchievementKey.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement04 : AchievementBase
    {
        public Achievement04(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey04;
            SetAchievementText("Bee Muncher");
            SetAchievementDescriptionText("Eat at least 18 bees in level 2");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            // Both parts must hold. With 18 bees in level 2 the key is returned, while 18 bees in
            // any other level gives null.
            if (levelNumber == 2 && _achievementState.hitNumberOfBees >= 18)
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
