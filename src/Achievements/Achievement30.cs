/*
 * Defines an achievement unlocked by the level-end check when level 6 is left and the time summed
 * across all levels since the last ResetState is at most 300.
 */
using System;

namespace Obnelio.ToadsWorld.Achievements
{
	public class Achievement30 : AchievementBase
	{
		public Achievement30 (AchievementState achievementState, AchievementText achievementText)
			: base(achievementState, achievementText)
		{
			_achievementKey = AchievementKeys.kAchievementKey30;
            SetAchievementText("Faster than light");
			SetAchievementDescriptionText ("Reach level 7 in less than 5 minutes");
		}
		public override String CheckForAchievementKey(int levelNumber)
		{
			return null;
		}
		public override String CheckForLevelAchievementKey(int levelNumber)
		{
			// timeTotal is not cleared between levels, so it sums every level played since
			// ResetState.
			if (levelNumber == 6 && _achievementState.timeTotal <= 300)
			{
				return _achievementKey;
			}
			
			return null;
		}

    
	}
}
