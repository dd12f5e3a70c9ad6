/*
 * Builds the eighth group from Achievement30, Achievement11 and Achievement15 on the shared state
 * and text. The first match in list order wins each check, and the key list is built after
 * filling.
 */
using System;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Achievements
{
	public class AchievementGroup08 : AchievementGroupBase
	{
		public AchievementGroup08(List<String> unlockedAchievements, AchievementState achievementState, AchievementText achievementText)
			: base(unlockedAchievements, achievementState, achievementText)
		{
			_achievements = new List<AchievementBase>();
			
			_achievements.Add(new Achievement30(achievementState, achievementText));
			_achievements.Add(new Achievement11(achievementState, achievementText));
			_achievements.Add(new Achievement15(achievementState, achievementText));
			CreateGroupAchievementKeysArray();
		}

    
	}
}
