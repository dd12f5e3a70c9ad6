/*
 * Defines an achievement checked during play, regardless of level, that unlocks once the best
 * super-flow streak since the last ResetState reaches 70.
 */
using System;

namespace Obnelio.ToadsWorld.Achievements
{
	public class Achievement25 : AchievementBase
	{
		public Achievement25 (AchievementState achievementState, AchievementText achievementText)
			: base(achievementState, achievementText)
		{
			_achievementKey = AchievementKeys.kAchievementKey25;
            SetAchievementText("Super Flow Intermediate");
			SetAchievementDescriptionText ("Eat at least 70 insects in a row\nwhile being in super flow");
		}
		public override String CheckForAchievementKey(int levelNumber)
		{
			// The stored maximum already subtracts the 10-insect super-flow start, so 70 here
			// means a streak of 80.
			if (_achievementState.maxNumberOfInsectsInARowTotal >= 70)
			{
				return _achievementKey;
			}
			
			return null;
		}
		public override String CheckForLevelAchievementKey(int levelNumber)
		{
			return null;
		}

    
	}
}
