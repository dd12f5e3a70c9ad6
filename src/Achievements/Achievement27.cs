using System;

namespace Obnelio.ToadsWorld.Achievements
{
	public class Achievement27 : AchievementBase
	{
		public Achievement27 (AchievementState achievementState, AchievementText achievementText)
			: base(achievementState, achievementText)
		{
			_achievementKey = AchievementKeys.kAchievementKey27;
            SetAchievementText("Master of Super Flow");
			SetAchievementDescriptionText ("Jump through level 3 in super flow");
		}
		public override String CheckForAchievementKey(int levelNumber)
		{
			return null;
		}
		public override String CheckForLevelAchievementKey(int levelNumber)
		{
			// Requires that super flow was never reset during the whole run up to the end of level
			// 3.
			if (levelNumber == 3 && !_achievementState.superFlowBrokeTotal)
			{
				return _achievementKey;
			}
			
			return null;
		}

    
	}
}
