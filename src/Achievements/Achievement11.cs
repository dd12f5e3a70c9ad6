/*
 * Defines a plum achievement checked against hitNumberOfPlumsTotal in the shared AchievementState.
 * It ignores the level number and reports only through CheckForAchievementKey.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement11 : AchievementBase
    {
        public Achievement11(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey11;
            SetAchievementText("Plum Picker");
            SetAchievementDescriptionText("Eat at least 25 plums");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            // Returns the key at 25 plums or more; 24 returns null.
            if (_achievementState.hitNumberOfPlumsTotal >= 25)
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
