/*
 * Defines the third balloon trick tier, between the 6-trick and 12-trick achievements. It uses the
 * same numberOfBalloonTricksTotal counter.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement15 : AchievementBase
    {
        public Achievement15(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey15;
            SetAchievementText("Balloon Trick Expert");
            SetAchievementDescriptionText("Do at least 9 balloon tricks");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            // Nine or more tricks returns the key in any level; eight returns null.
            if (_achievementState.numberOfBalloonTricksTotal >= 9)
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
