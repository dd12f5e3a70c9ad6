/*
 * Builds the fifth group from Achievement02, Achievement05 and Achievement10, all sharing one
 * state and text object. List order decides which one is reported when several match in one check.
 * The key list is built last, after the list is filled.
 */
using System;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Achievements
{
    public class AchievementGroup05 : AchievementGroupBase
    {
        public AchievementGroup05(List<String> unlockedAchievements, AchievementState achievementState, AchievementText achievementText)
            : base(unlockedAchievements, achievementState, achievementText)
        {
            _achievements = new List<AchievementBase>();
            
            _achievements.Add(new Achievement02(achievementState, achievementText));
            _achievements.Add(new Achievement05(achievementState, achievementText));
            _achievements.Add(new Achievement10(achievementState, achievementText));
            CreateGroupAchievementKeysArray();
        }

    
	}
}
