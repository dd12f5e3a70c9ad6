/*
 * Defines an achievement unlocked by the level-end check when level 5 is left with its per-level
 * time at 50 or less.
 */
using System;

namespace Obnelio.ToadsWorld.Achievements
{
	public class Achievement29 : AchievementBase
	{
		public Achievement29 (AchievementState achievementState, AchievementText achievementText)
			: base(achievementState, achievementText)
		{
			_achievementKey = AchievementKeys.kAchievementKey29;
            SetAchievementText("Running like an Antelope");
			SetAchievementDescriptionText ("Play level 5 under 50 seconds");
		}
		public override String CheckForAchievementKey(int levelNumber)
		{
			return null;
		}
		public override String CheckForLevelAchievementKey(int levelNumber)
		{
			// The comparison is inclusive, so a level time of exactly 50 still unlocks it.
			if (levelNumber == 5 && _achievementState.time <= 50)
			{
				return _achievementKey;
			}
			
			return null;
		}

    
	}
}
