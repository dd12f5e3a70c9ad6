/*
 * Defines an achievement checked during play, regardless of level, that unlocks once the best
 * super-flow streak since the last ResetState reaches 40.
 */
using System;

namespace Obnelio.ToadsWorld.Achievements
{
	public class Achievement24 : AchievementBase
	{
		public Achievement24 (AchievementState achievementState, AchievementText achievementText)
			: base(achievementState, achievementText)
		{
			_achievementKey = AchievementKeys.kAchievementKey24;
            SetAchievementText("Super Flow Novice");
			SetAchievementDescriptionText ("Eat at least 40 insects in a row\nwhile being in super flow");
		}
		public override String CheckForAchievementKey(int levelNumber)
		{
			// The stored maximum excludes the first 10 insects of a streak, so 40 means 50 insects
			// in a row.
			if (_achievementState.maxNumberOfInsectsInARowTotal >= 40)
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
