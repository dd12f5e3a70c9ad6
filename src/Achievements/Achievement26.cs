/*
 * Defines an achievement checked during play, regardless of level, that unlocks once the best
 * super-flow streak since the last ResetState reaches 100.
 */
using System;

namespace Obnelio.ToadsWorld.Achievements
{
	public class Achievement26 : AchievementBase
	{
		public Achievement26 (AchievementState achievementState, AchievementText achievementText)
			: base(achievementState, achievementText)
		{
			_achievementKey = AchievementKeys.kAchievementKey26;
            SetAchievementText("Super Flow Expert");
			SetAchievementDescriptionText ("Eat at least 100 insects in a row\nwhile being in super flow");
		}
		public override String CheckForAchievementKey(int levelNumber)
		{
			// The stored maximum excludes the first 10 insects, so a streak of 110 yields 100 and
			// unlocks this.
			if (_achievementState.maxNumberOfInsectsInARowTotal >= 100)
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
