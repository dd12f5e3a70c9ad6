/*
 * Defines the second balloon trick tier. It is awarded only through CheckForAchievementKey,
 * because CheckForLevelAchievementKey here always returns null.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement02 : AchievementBase
    {
        public Achievement02(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey02;
            SetAchievementText("Balloon Trick Intermediate");
            SetAchievementDescriptionText("Do at least 6 balloon tricks");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            // Exactly 6 tricks already qualifies because the test is >=. levelNumber is not
            // consulted.
            if (_achievementState.numberOfBalloonTricksTotal >= 6)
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
