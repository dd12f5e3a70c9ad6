/*
 * Defines a lemon achievement that needs 20 lemons in hitNumberOfLemonsTotal. It works the same in
 * every level, since levelNumber is never read.
 */
namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement09 : AchievementBase
    {
        public Achievement09(AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey09;
            SetAchievementText("Lemon Lover");
            SetAchievementDescriptionText("Eat at least 20 lemons");
        }

        public override string CheckForAchievementKey(int levelNumber)
        {
            // At 19 lemons this returns null; at 20 or more it returns the key.
            if (_achievementState.hitNumberOfLemonsTotal >= 20)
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
