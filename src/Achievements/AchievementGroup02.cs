/*
 * Builds the second group from Achievement04, Achievement19 and Achievement24 on the shared state
 * and text. The first match in list order wins each check, and the key list is built after
 * filling.
 */
using System;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Achievements
{
	public class AchievementGroup02 : AchievementGroupBase
	{
		public AchievementGroup02(List<String> unlockedAchievements, AchievementState achievementState, AchievementText achievementText)
			: base(unlockedAchievements, achievementState, achievementText)
		{
			_achievements = new List<AchievementBase>();
			
			_achievements.Add(new Achievement04(achievementState, achievementText));
			_achievements.Add(new Achievement19(achievementState, achievementText));
			_achievements.Add(new Achievement24(achievementState, achievementText));
			CreateGroupAchievementKeysArray();
		}

    
	}
}
