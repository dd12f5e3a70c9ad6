/*
 * Holds one stage of achievements and answers which of them are locked, unlocked or newly earned.
 * A subclass fills _achievements and then calls CreateGroupAchievementKeysArray; every other
 * method reads the key list that call builds. Unlock status comes from a list that all groups
 * share, so an unlock recorded anywhere is seen here at once.
 */
using System;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Achievements
{
    public class AchievementGroupBase
    {
        /// <summary>
        /// Left null by the base constructor; a subclass must assign it before
        /// CreateGroupAchievementKeysArray runs, or that call throws.
        /// </summary>
        public List<AchievementBase> _achievements {get;set;}

        private AchievementState _achievementState;
        /// <summary>
        /// This is the same list object the Achievements class owns, not a copy, so its Add, Clear
        /// and AddRange calls show up here.
        /// </summary>
        private List<String> _unlockedAchievements;

        private List<String> _groupAchievementKeys;

        public AchievementGroupBase(List<String> unlockedAchievements, AchievementState achievementState, AchievementText achievementText)
        {
            _achievementState = achievementState;
            _unlockedAchievements = unlockedAchievements;
        }
        /// <summary>
        /// Takes a snapshot of the keys. Achievements added to _achievements later are not in it
        /// until this runs again.
        /// </summary>
        public void CreateGroupAchievementKeysArray()
        {
            _groupAchievementKeys = new List<String>();
            int count = _achievements.Count;
            for (int index = 0; index < count; index++)
            {
                AchievementBase achievement = _achievements[index];
                String key = achievement.GetAchievementKey();
                _groupAchievementKeys.Add(key);
            }
        }
        /// <summary>
        /// An empty group counts as unlocked, because the loop has nothing to fail on.
        /// </summary>
        public bool IsAchievementGroupUnlocked()
        {
            int count = _groupAchievementKeys.Count;
            for (int index = 0; index < count; index++)
            {
                String key = _groupAchievementKeys[index];
                if (!IsAchievementUnlocked(key))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Uses a linear search; string == compares contents, not references.
        /// </summary>
        public bool IsAchievementUnlocked(String key)
        {
            int count = _unlockedAchievements.Count;
            for (int index = 0; index < count; index++)
            {
                if (_unlockedAchievements[index] == key)
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsKeyAGroupAchievement(String key)
        {
            int count = _groupAchievementKeys.Count;
            for (int index = 0; index < count; index++)
            {
                if (_groupAchievementKeys[index] == key)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Skips achievements that are already unlocked. It returns the first new key in list
        /// order, so only one unlock happens per call, and any later match waits for the next call.
        /// </summary>
        public String CheckForAchievementKey(int levelNumber)
        {
            int count = _achievements.Count;
            for (int index = 0; index < count; index++)
            {
                AchievementBase achievement = _achievements[index];
                if (!IsAchievementUnlocked(achievement.GetAchievementKey()))
                {
                    String key = achievement.CheckForAchievementKey(levelNumber);
                    if (key != null)
                    {
                        return key;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Works the same way for end-of-level checks. Each achievement decides from levelNumber
        /// whether the finished level is the one it cares about.
        /// </summary>
        public String CheckForLevelAchievementKey(int levelNumber)
        {
            int count = _achievements.Count;
            for (int index = 0; index < count; index++)
            {
                AchievementBase achievement = _achievements[index];
                if (!IsAchievementUnlocked(achievement.GetAchievementKey()))
                {
                    String key = achievement.CheckForLevelAchievementKey(levelNumber);
                    if (key != null)
                    {
                        return key;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the internal list itself, so changes a caller makes to it alter this group.
        /// </summary>
        public List<String> GetGroupAchievementKeys()
        {
            return _groupAchievementKeys;
        }
    }
}
