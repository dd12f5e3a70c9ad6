/*
 * Defines an achievement unlocked by the level-end check when level 2 is left with its per-level
 * time at 55 or less.
 */
using System;

namespace Obnelio.ToadsWorld.Achievements
{
	public class Achievement28 : AchievementBase
	{
		public Achievement28 (AchievementState achievementState, AchievementText achievementText)
			: base(achievementState, achievementText)
		{
			_achievementKey = AchievementKeys.kAchievementKey28;
            SetAchievementText("Hopping like a Bunny");
			SetAchievementDescriptionText ("Play level 2 under 55 seconds");
		}
		public override String CheckForAchievementKey(int levelNumber)
		{
			return null;
		}
		public override String CheckForLevelAchievementKey(int levelNumber)
		{
			// time is zeroed only after this check, so it still holds level 2's total, for example
			// 54.9 passes.
			if (levelNumber == 2 && _achievementState.time <= 55)
			{
				return _achievementKey;
			}
			
			return null;
		}

    
	}
}
