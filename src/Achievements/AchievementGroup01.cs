/*
 * Builds the first achievement group from Achievement12, Achievement21 and Achievement28, all
 * sharing one state and text object. List order decides which one is reported when several match
 * in one check. The key list is built last, after the list is filled.
 */
using System;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Achievements
{
    public class AchievementGroup01 : AchievementGroupBase
    {
        public AchievementGroup01(List<String> unlockedAchievements, AchievementState achievementState, AchievementText achievementText)
            : base(unlockedAchievements, achievementState, achievementText)
        {
            _achievements = new List<AchievementBase>();
            
            _achievements.Add(new Achievement12(achievementState, achievementText));
            _achievements.Add(new Achievement21(achievementState, achievementText));
            _achievements.Add(new Achievement28(achievementState, achievementText));
            CreateGroupAchievementKeysArray();
        }
        

    
    }
}
