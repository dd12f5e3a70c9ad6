/*
 * Defines the shared shape of one achievement: a key, the run state the achievement reads, and the
 * text store its title and description go into. Subclasses override one of two checks and return
 * their key when met, or null otherwise.
 */
using System;

namespace Obnelio.ToadsWorld.Achievements
{
    public class AchievementBase
    {
        public String _achievementKey {get;set;}
        public AchievementState _achievementState {get;set;}
        public AchievementText _achievementText {get;set;}

        public AchievementBase(AchievementState achievementState, AchievementText achievementText)
        {
            _achievementState = achievementState;
            _achievementText = achievementText;
        }
        /// <summary>
        /// This uses _achievementKey as the entry key, so a subclass constructor must assign the
        /// key before calling it.
        /// </summary>
        public void SetAchievementText(String text)
        {
            _achievementText.GetAchievementText().Add(_achievementKey, text);
        }
        public void SetAchievementDescriptionText(String text)
        {
            _achievementText.GetAchievementDescription().Add(_achievementKey, text);
        }
        public String GetAchievementKey()
        {
            return _achievementKey;
        }
        /// <summary>
        /// This is called during play; returning null means not unlocked, and the group skips to
        /// the next achievement.
        /// </summary>
        public virtual String CheckForAchievementKey(int levelNumber)
        {
            return null;
        }
        /// <summary>
        /// This is called at level end with the number of the level being left.
        /// </summary>
        public virtual String CheckForLevelAchievementKey(int levelNumber)
        {
            return null;
        }

      
    }
}
