/*
 * Defines an achievement unlocked by the level-end check when level 8 is left and no pond hit has
 * been counted since the last ResetState.
 */
using System;

namespace Obnelio.ToadsWorld.Achievements
{
	public class Achievement20 : AchievementBase
	{
		public Achievement20 (AchievementState achievementState, AchievementText achievementText)
			: base(achievementState, achievementText)
		{
			_achievementKey = AchievementKeys.kAchievementKey20;
            SetAchievementText("Afraid Of Water");
			SetAchievementDescriptionText ("Reach level 9 without jumping\ninto any pond");
		}
		public override String CheckForAchievementKey(int levelNumber)
		{
			return null;
		}
		public override String CheckForLevelAchievementKey(int levelNumber)
		{
			// Leaving level 8 is what the text calls reaching level 9, because the number passed
			// is the level being left.
			if (levelNumber == 8 && _achievementState.hitNumberOfPondsTotal == 0)
			{
				return _achievementKey;
			}
			
			return null;
		}

    
	}
}
