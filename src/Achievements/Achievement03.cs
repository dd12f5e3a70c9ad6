/*
 * Defines the top balloon trick tier at 12 tricks. It is reported only through
 * CheckForAchievementKey and does not depend on the level being played.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement03 : AchievementBase
    {
        public Achievement03(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey03;
            SetAchievementText("Master of Ballon Tricks");
            SetAchievementDescriptionText("Do at least 12 balloon tricks");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            // A total of 12 or 15 returns the key, while 11 returns null.
            if (_achievementState.numberOfBalloonTricksTotal >= 12)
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
