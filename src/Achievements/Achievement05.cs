/*
 * Defines the all-bees achievement for level 6. Instead of a fixed threshold, it compares the
 * eaten count with levelNumberOfBees, both taken from the shared AchievementState.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement05 : AchievementBase
    {
        public Achievement05(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey05;
            SetAchievementText("Super Bee Muncher");
            SetAchievementDescriptionText("Eat every bee in level 6");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            // With 14 of 14 bees eaten this returns the key, and with 13 of 14 it returns null. A
            // level count of 0 satisfies the test at once.
            if (levelNumber == 6 && _achievementState.hitNumberOfBees >= _achievementState.levelNumberOfBees)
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
