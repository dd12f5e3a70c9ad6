/*
 * Defines a jump-limit achievement for level 8. It is checked only through
 * CheckForLevelAchievementKey, against numberOfJumps in the shared AchievementState.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement16 : AchievementBase
    {
        public Achievement16(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey16;
            SetAchievementText("Extra Thrifty Hopper");
            SetAchievementDescriptionText("Don't jump more than 33 times in level 8");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            return null;
        }

        public override string CheckForLevelAchievementKey(int levelNumber)
        {
            // 33 jumps in level 8 returns the key; 34, or any count in another level, returns
            // null.
            if (levelNumber == 8 && _achievementState.numberOfJumps <= 33)
            {
                return _achievementKey;
            }
            return null;
        }
    }
}
