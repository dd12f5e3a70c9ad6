/*
 * Defines a dragonfly achievement bound to level 3. It reads hitNumberOfDragonflies from the
 * shared AchievementState and reports only through CheckForAchievementKey.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement07 : AchievementBase
    {
        public Achievement07(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey07;
            SetAchievementText("Dragonfly Muncher");
            SetAchievementDescriptionText("Eat at least 8 dragonflies in level 3");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            // Eight dragonflies counted while levelNumber is 3 returns the key. The same count in
            // level 5 returns null.
            if (levelNumber == 3 && _achievementState.hitNumberOfDragonflies >= 8)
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
