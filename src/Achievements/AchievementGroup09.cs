/*
 * Builds the ninth group from Achievement16, Achievement20 and Achievement26 on the shared state
 * and text. The first match in list order wins each check, and the key list is built after
 * filling.
 */
using System;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Achievements
{
	public class AchievementGroup09 : AchievementGroupBase
	{
		public AchievementGroup09(List<String> unlockedAchievements, AchievementState achievementState, AchievementText achievementText)
			: base(unlockedAchievements, achievementState, achievementText)
		{
			_achievements = new List<AchievementBase>();
			
			_achievements.Add(new Achievement16(achievementState, achievementText));
			_achievements.Add(new Achievement20(achievementState, achievementText));
			_achievements.Add(new Achievement26(achievementState, achievementText));
			CreateGroupAchievementKeysArray();
		}

    
	}
}
