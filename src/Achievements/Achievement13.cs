/*
 * Defines the all-mosquitos achievement for level 4. It compares hitNumberOfMosquitos with
 * levelNumberOfMosquitos rather than with a fixed number.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement13 : AchievementBase
    {
        public Achievement13(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey13;
            SetAchievementText("Super Mosquito Muncher");
            SetAchievementDescriptionText("Eat every mosquito in level 4");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            // With 30 of 30 mosquitos eaten the key is returned, while 29 of 30 gives null. A
            // level count of 0 passes at once.
            if (levelNumber == 4 && _achievementState.hitNumberOfMosquitos >= _achievementState.levelNumberOfMosquitos)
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
