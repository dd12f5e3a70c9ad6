/*
 * Builds the last group from Achievement03, Achievement23 and Achievement27 on the shared state
 * and text. Achievement27 pays out when level 3 ends without super flow ever breaking. The first
 * match in list order wins, and keys are collected after filling.
 */
using System;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Achievements
{
    public class AchievementGroup10 : AchievementGroupBase
    {
        public AchievementGroup10(List<String> unlockedAchievements, AchievementState achievementState, AchievementText achievementText)
            : base(unlockedAchievements, achievementState, achievementText)
        {
            _achievements = new List<AchievementBase>();
            
            _achievements.Add(new Achievement03(achievementState, achievementText));
            _achievements.Add(new Achievement23(achievementState, achievementText));
            _achievements.Add(new Achievement27(achievementState, achievementText));
            CreateGroupAchievementKeysArray();
        }

    
	}
}
