/*
 * Builds the fourth group from Achievement08, Achievement09 and Achievement29, all sharing one
 * state and text object. List order decides which one is reported when several match in one check.
 * The key list is built last, after the list is filled.
 */
using System;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Achievements
{
    public class AchievementGroup04 : AchievementGroupBase
    {
        public AchievementGroup04(List<String> unlockedAchievements, AchievementState achievementState, AchievementText achievementText)
            : base(unlockedAchievements, achievementState, achievementText)
        {
            _achievements = new List<AchievementBase>();
            
            _achievements.Add(new Achievement08(achievementState, achievementText));
            _achievements.Add(new Achievement09(achievementState, achievementText));
            _achievements.Add(new Achievement29(achievementState, achievementText));
            CreateGroupAchievementKeysArray();
        }
    }
}
