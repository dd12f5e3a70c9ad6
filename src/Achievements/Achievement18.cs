/*
 * Defines an achievement unlocked by the level-end check when level 6 is left and the run-wide
 * soap hit count is still zero. Leaving level 6 is what the text calls reaching level 7.
 */
using System;

namespace Obnelio.ToadsWorld.Achievements
{
	public class Achievement18 : AchievementBase
	{
		public Achievement18 (AchievementState achievementState, AchievementText achievementText)
			: base(achievementState, achievementText)
		{
			_achievementKey = AchievementKeys.kAchievementKey18;
            SetAchievementText("Ultra Bubble Dodger");
			SetAchievementDescriptionText ("Reach level 7 without colliding\nwith a bubble");
		}
		public override String CheckForAchievementKey(int levelNumber)
		{
			return null;
		}
		public override String CheckForLevelAchievementKey(int levelNumber)
		{
			// hitNumberOfSoapsTotal is cleared only by ResetState, so any soap hit since then
			// blocks this.
			if (levelNumber == 6 && _achievementState.hitNumberOfSoapsTotal == 0)
			{
				return _achievementKey;
			}
			
			return null;
		}

    
	}
}
