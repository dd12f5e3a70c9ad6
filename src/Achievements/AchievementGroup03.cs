/*
 * Builds the third group from Achievement01, Achievement06 and Achievement07 on the shared state
 * and text. The first match in list order wins each check, and the key list is built after
 * filling.
 */
using System;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Achievements
{
	public class AchievementGroup03 : AchievementGroupBase
	{
		public AchievementGroup03(List<String> unlockedAchievements, AchievementState achievementState, AchievementText achievementText)
			: base(unlockedAchievements, achievementState, achievementText)
		{
			_achievements = new List<AchievementBase>();
			
			_achievements.Add(new Achievement01(achievementState, achievementText));
			_achievements.Add(new Achievement06(achievementState, achievementText));
			_achievements.Add(new Achievement07(achievementState, achievementText));
			CreateGroupAchievementKeysArray();
		}

    
	}
}
