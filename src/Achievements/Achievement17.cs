/*
 * Defines an achievement that only the level-end check can unlock: it unlocks when level 6 is left
 * with no soap hit counted in that level. Its key and texts are registered in the shared text
 * store during construction.
 */
using System;

namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievement17 : AchievementBase
    {
        public Achievement17 (AchievementState achievementState, AchievementText achievementText)
            : base(achievementState, achievementText)
        {
            _achievementKey = AchievementKeys.kAchievementKey17;
            SetAchievementText("Bubble Dodger");
            SetAchievementDescriptionText("Don't collide with any bubble\nin level 6");
        }
        public override String CheckForAchievementKey(int levelNumber)
        {
            return null;
        }
        public override String CheckForLevelAchievementKey(int levelNumber)
        {
            // hitNumberOfSoaps is zeroed by ResetLevelState after this check runs, so it holds
            // level 6's count alone.
            if (levelNumber == 6 && _achievementState.hitNumberOfSoaps == 0)
            {
                return _achievementKey;
            }
            
            return null;
        }

    
	}
}
