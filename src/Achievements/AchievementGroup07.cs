/*
 * Builds the seventh group from Achievement13, Achievement18 and Achievement22 on the shared state
 * and text. The first match in list order wins each check, and the key list is built after
 * filling.
 */
using System;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Achievements
{
	public class AchievementGroup07 : AchievementGroupBase
	{
		public AchievementGroup07(List<String> unlockedAchievements, AchievementState achievementState, AchievementText achievementText)
			: base(unlockedAchievements, achievementState, achievementText)
		{
			_achievements = new List<AchievementBase>();
			
			_achievements.Add(new Achievement13(achievementState, achievementText));
			_achievements.Add(new Achievement18(achievementState, achievementText));
			_achievements.Add(new Achievement22(achievementState, achievementText));
			CreateGroupAchievementKeysArray();
		}

    
	}
}
