/*
 * Defines the all-dragonflies achievement for level 5. It compares hitNumberOfDragonflies with
 * levelNumberOfDragonflies, so the target follows the level's own count instead of a constant.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement08 : AchievementBase
    {
        public Achievement08(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey08;
            SetAchievementText("Super Dragonfly Muncher");
            SetAchievementDescriptionText("Eat every dragonfly in level 5");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            // For 10 of 10 dragonflies eaten the key is returned; 9 of 10 gives null.
            if (levelNumber == 5 && _achievementState.hitNumberOfDragonflies >= _achievementState.levelNumberOfDragonflies)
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
