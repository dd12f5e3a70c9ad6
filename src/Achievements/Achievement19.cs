/*
 * Defines an achievement unlocked by the level-end check when level 4 is left with no pond hit
 * counted in that level.
 */
using System;

namespace Obnelio.ToadsWorld.Achievements
{
	public class Achievement19 : AchievementBase
	{
		public Achievement19 (AchievementState achievementState, AchievementText achievementText)
			: base(achievementState, achievementText)
		{
			_achievementKey = AchievementKeys.kAchievementKey19;
            SetAchievementText("Extra Dry Feet");
			SetAchievementDescriptionText ("Don't jump into any pool in level 4");
		}
		public override String CheckForAchievementKey(int levelNumber)
		{
			return null;
		}
		public override String CheckForLevelAchievementKey(int levelNumber)
		{
			// hitNumberOfPonds is per level, so pond hits in earlier levels do not matter here.
			if (levelNumber == 4 && _achievementState.hitNumberOfPonds == 0)
			{
				return _achievementKey;
			}
			
			return null;
		}

    
	}
}
