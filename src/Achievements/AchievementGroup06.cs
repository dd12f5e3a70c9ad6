/*
 * Builds the sixth group from Achievement17, Achievement14 and Achievement25 on the shared state
 * and text. Achievement17 pays out when level 6 ends with no soap hit. The first match in list
 * order wins, and keys are collected after filling.
 */
using System;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Achievements
{
    public class AchievementGroup06 : AchievementGroupBase
    {
        public AchievementGroup06(List<String> unlockedAchievements, AchievementState achievementState, AchievementText achievementText)
            : base(unlockedAchievements, achievementState, achievementText)
        {
            _achievements = new List<AchievementBase>();
            
            _achievements.Add(new Achievement17(achievementState, achievementText));
            _achievements.Add(new Achievement14(achievementState, achievementText));
            _achievements.Add(new Achievement25(achievementState, achievementText));
            CreateGroupAchievementKeysArray();
        }

    
	}
}
