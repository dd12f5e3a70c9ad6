/*
 * Defines a mosquito achievement tied to level 1. It reads hitNumberOfMosquitos from the shared
 * AchievementState and reports only through CheckForAchievementKey.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement12 : AchievementBase
    {
        public Achievement12(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey12;
            SetAchievementText("Mosquito Muncher");
            SetAchievementDescriptionText("Eat at least 50 mosquitos in level 1");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            // Returns the key only when levelNumber is 1 and at least 50 mosquitos are counted; 50
            // in any other level gives null.
            if (levelNumber == 1 && _achievementState.hitNumberOfMosquitos >= 50)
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
