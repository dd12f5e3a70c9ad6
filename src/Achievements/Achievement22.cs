/*
 * Defines an achievement unlocked by the level-end check whenever level 7 is left, with no other
 * condition.
 */
using System;

namespace Obnelio.ToadsWorld.Achievements
{
	public class Achievement22 : AchievementBase
	{
		public Achievement22 (AchievementState achievementState, AchievementText achievementText)
			: base(achievementState, achievementText)
		{
			_achievementKey = AchievementKeys.kAchievementKey22;
            SetAchievementText("Making progress");
			SetAchievementDescriptionText ("Reach level 8");
		}
		public override String CheckForAchievementKey(int levelNumber)
		{
			return null;
		}
		public override String CheckForLevelAchievementKey(int levelNumber)
		{
			// Finishing level 7 is checked before the level number changes, which matches reaching
			// level 8.
			if (levelNumber == 7)
			{
				return _achievementKey;
			}
			
			return null;
		}

    
	}
}
