/*
 * Defines the entry-level balloon trick achievement. It is one of four tiers (3, 6, 9, 12), and
 * all of them read numberOfBalloonTricksTotal from the shared AchievementState.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement01 : AchievementBase
    {
        public Achievement01(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey01;
            SetAchievementText("Balloon Trick Novice");
            SetAchievementDescriptionText("Do at least 3 balloon tricks");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            // levelNumber is ignored, so any level can award it. The key is returned once the
            // count reaches 3; otherwise the result is null.
            if (_achievementState.numberOfBalloonTricksTotal >= 3)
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
