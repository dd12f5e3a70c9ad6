/*
 * Defines a candy cane achievement that checks hitNumberOfCandyCanesTotal in the shared
 * AchievementState. It does not depend on which level is being played.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement06 : AchievementBase
    {
        public Achievement06(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey06;
            SetAchievementText("Sweet Temptation");
            SetAchievementDescriptionText("Eat at least 6 candy canes");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            // Six or more candy canes yields the key; fewer yields null.
            if (_achievementState.hitNumberOfCandyCanesTotal >= 6)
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
