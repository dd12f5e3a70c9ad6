/*
 * Coordinates achievements for a run. Ten groups are checked one at a time, and only the active
 * group is asked for new keys. During play CheckAchievements polls that group, and StartNextLevel
 * runs the end-of-level check before clearing per-level counters. Each new key is queued for
 * display, added to the shared unlocked list and saved. When that completes the active group, the
 * index moves on and a stage-complete message is queued after the key.
 */
using System;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Achievements
{
    public class Achievements
    {
         /// <summary>
         /// Holds achievement keys and stage-complete messages in the order they were earned.
         /// GetNextAchievementKeyFromQueueIfAvailable drains it.
         /// </summary>
         private Queue<String> _achievementQueue;
         /// <summary>
         /// This single list is passed to every group. It must never be replaced, only changed in
         /// place, or the groups would lose sight of unlocks.
         /// </summary>
         private List<String> _unlockedAchievements;
         private AchievementState _achievementState;
         private AchievementText _achievementText;

         public int ActiveAchievementGroup { get; set; }
         private List<AchievementGroupBase> _achievementGroups;
         private bool _allAchievementsUnlocked;
         private int _levelNumber;

        public Achievements()
        {
            _achievementQueue = new Queue<String>();
            _unlockedAchievements = new List<String>();
            _achievementState = new AchievementState();
            _achievementText = new AchievementText();
            _achievementGroups = new List<AchievementGroupBase>();
            // The order of these adds sets the stage order; ActiveAchievementGroup indexes into
            // it, starting from 0.
            _achievementGroups.Add(new AchievementGroup01(_unlockedAchievements, _achievementState, _achievementText));
            _achievementGroups.Add(new AchievementGroup02(_unlockedAchievements, _achievementState, _achievementText));
            _achievementGroups.Add(new AchievementGroup03(_unlockedAchievements, _achievementState, _achievementText));
            _achievementGroups.Add(new AchievementGroup04(_unlockedAchievements, _achievementState, _achievementText));
            _achievementGroups.Add(new AchievementGroup05(_unlockedAchievements, _achievementState, _achievementText));
            _achievementGroups.Add(new AchievementGroup06(_unlockedAchievements, _achievementState, _achievementText));
            _achievementGroups.Add(new AchievementGroup07(_unlockedAchievements, _achievementState, _achievementText));
            _achievementGroups.Add(new AchievementGroup08(_unlockedAchievements, _achievementState, _achievementText));
            _achievementGroups.Add(new AchievementGroup09(_unlockedAchievements, _achievementState, _achievementText));
            _achievementGroups.Add(new AchievementGroup10(_unlockedAchievements, _achievementState, _achievementText));
            ActiveAchievementGroup = 0;
            _allAchievementsUnlocked = false;
        }
        public AchievementState GetAchievementState()
        {
            return _achievementState;
        }
        public void Reset()
        {
            _achievementQueue.Clear();
            _achievementState.ResetState();
            // Sets the level to 1 for the new run, because StartNextLevel is what changes it
            // afterwards.
            _levelNumber = 1;
        }
        public void StartNextLevel(int levelNumber)
        {
            // Must run before the level number and counters change, so the check sees the finished
            // level and its hit counts. Resetting first would zero every count.
            CheckLevelAchievements();
            _levelNumber = levelNumber;
            _achievementState.ResetLevelState();
        }
        public bool CheckAchievements()
        {
            if (!_allAchievementsUnlocked)
            {
                String key = GetCurrentActiveAchievementGroup().CheckForAchievementKey(_levelNumber);
                if (key != null)
                {
                    AddNewAchievementToQueueAndPersist(key);
                }
                // Returns true whenever a check was made, whether or not a key was found. It
                // returns false only once all groups are done.
                return true;
            }
            return false;
        }
        public bool CheckLevelAchievements()
        {
            if (!_allAchievementsUnlocked)
            {
                String key = GetCurrentActiveAchievementGroup().CheckForLevelAchievementKey(_levelNumber);
                if (key != null)
                {
                    AddNewAchievementToQueueAndPersist(key);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only valid while some group is still locked. Once every group is unlocked, the index
        /// equals the group count and this lookup would throw, which is why callers check
        /// _allAchievementsUnlocked first.
        /// </summary>
        public AchievementGroupBase GetCurrentActiveAchievementGroup()
        {
            return _achievementGroups[ActiveAchievementGroup];
        }
        public List<String> GetCurrentActiveGroupAchievementKeys()
        {
            if (!_allAchievementsUnlocked)
            {
                return GetCurrentActiveAchievementGroup().GetGroupAchievementKeys();
            }
            return null;
        }
        /// <summary>
        /// Any group gives the same answer because all groups share the unlocked list; group 0 is
        /// simply always present.
        /// </summary>
        public bool IsAchievementUnlocked(String key)
        {
            return _achievementGroups[0].IsAchievementUnlocked(key);
        }
        public List<String> GetUnlockedAchievements()
        {
            return _unlockedAchievements;
        }
        /// <summary>
        /// Clear followed by AddRange keeps the same list object, so the groups see the loaded
        /// keys. The active group is not recalculated here.
        /// </summary>
        public void SetUnlockedAchievements(List<String> loadedAchievements)
        {
            _unlockedAchievements.Clear();
            _unlockedAchievements.AddRange(loadedAchievements);
        }
        public void EvaluateActiveAchievementGroup()
        {
            if (!_allAchievementsUnlocked)
            {
                int length = _achievementGroups.Count;
                // Skips over every group already fully unlocked, which allows several stages at
                // once after loading. The bounds test comes first so the indexer is never read
                // past the end.
                while (ActiveAchievementGroup < length && _achievementGroups[ActiveAchievementGroup].IsAchievementGroupUnlocked())
                {
                    ActiveAchievementGroup++;
                }
                // If the index walked past the last group, this flag stops all further checks and
                // turns the active-group key lookup off.
                _allAchievementsUnlocked = ActiveAchievementGroup >= length;
            }
        }
        /// <summary>
        /// Returns null when the queue is empty; otherwise it returns either a key or a
        /// stage-complete message.
        /// </summary>
        public String GetNextAchievementKeyFromQueueIfAvailable()
        {
            if (_achievementQueue.Count > 0)
            {
                return _achievementQueue.Dequeue();
            }
            return null;
        }
        public void AddUnlockedAchievement(String key)
        {
            _unlockedAchievements.Add(key);
            EvaluateActiveAchievementGroup();
        }
        public String GetAchievementTextForKey(String key)
        {
            return _achievementText.GetAchievementTextForKey(key);
        }
        public String GetAchievementDescriptionForKey(String key)
        {
            return _achievementText.GetAchievementDescriptionForKey(key);
        }
        public void AddNewAchievementToQueueAndPersist(String key)
        {
            // Captured before AddUnlockedAchievement, because that call may move
            // ActiveAchievementGroup forward.
            int achievementGroupIndex = ActiveAchievementGroup;
            _achievementQueue.Enqueue(key);
            AddUnlockedAchievement(key);
            ScoreManager.Current.SaveAchievements(key);
            // For example, with index 2 active, if this key completes the group the index becomes
            // 3 and "Stage 3 complete" is queued after the key.
            if (achievementGroupIndex < ActiveAchievementGroup)
            {
                String stageCompleteText = String.Format("Stage {0} complete", (achievementGroupIndex + 1));
                _achievementQueue.Enqueue(stageCompleteText);
            }
        }
    }
}
