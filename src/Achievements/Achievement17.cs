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
        /// <summary>
        /// The finished level is passed in, and the soap count is that level's own, so only
        /// bubbles hit in level 6 count.
        /// </summary>
        public override String CheckForLevelAchievementKey(int levelNumber)
        {
            if (levelNumber == 6 && _achievementState.hitNumberOfSoaps == 0)
            {
                return _achievementKey;
            }
            
            return null;
        }

    
	}
}
