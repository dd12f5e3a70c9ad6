/*
 * Defines an achievement unlocked by the level-end check whenever level 9 is left, with no other
 * condition.
 */
using System;

namespace Obnelio.ToadsWorld.Achievements
{
	public class Achievement23 : AchievementBase
	{
		public Achievement23 (AchievementState achievementState, AchievementText achievementText)
			: base(achievementState, achievementText)
		{
			_achievementKey = AchievementKeys.kAchievementKey23;
            SetAchievementText("Superamphibian jumper");
			SetAchievementDescriptionText ("Reach level 10");
		}
		public override String CheckForAchievementKey(int levelNumber)
		{
			return null;
		}
		public override String CheckForLevelAchievementKey(int levelNumber)
		{
			// The level being left is 9 when the player moves on, so this matches reaching level
			// 10.
			if (levelNumber == 9)
			{
				return _achievementKey;
			}
			
			return null;
		}

    
	}
}
