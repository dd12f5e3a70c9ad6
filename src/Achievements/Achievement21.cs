/*
 * Defines an achievement unlocked by the level-end check whenever level 3 is left, with no other
 * condition.
 */
using System;

namespace Obnelio.ToadsWorld.Achievements
{
	public class Achievement21 : AchievementBase
	{
		public Achievement21 (AchievementState achievementState, AchievementText achievementText)
			: base(achievementState, achievementText)
		{
			_achievementKey = AchievementKeys.kAchievementKey21;
            SetAchievementText("Getting the flow");
			SetAchievementDescriptionText ("Reach level 4");
		}
		public override String CheckForAchievementKey(int levelNumber)
		{
			return null;
		}
		public override String CheckForLevelAchievementKey(int levelNumber)
		{
			// The number passed is the level being left, so finishing level 3 counts as reaching
			// level 4.
			if (levelNumber == 3)
			{
				return _achievementKey;
			}
			
			return null;
		}

    
	}
}
