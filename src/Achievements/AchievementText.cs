/*
 * Holds two string maps keyed by achievement key, one for display text and one for descriptions.
 * Both getters return the live dictionaries, so callers fill them directly.
 */
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Achievements
{
    public class AchievementText
    {
	    private Dictionary<string, string> _achievementText;
        private Dictionary<string, string> _achievementDescription;

        public AchievementText ()
        {
			_achievementText = new Dictionary<string, string>();
			_achievementDescription = new Dictionary<string, string>();
        }

		public Dictionary<string, string> GetAchievementText()
        {
			return _achievementText;
        }

		public Dictionary<string, string> GetAchievementDescription()
        {
			return _achievementDescription;
        }

		/// <summary>
		/// Falls back to the key itself when no text is stored, so a missing entry shows the raw
		/// key instead of throwing.
		/// </summary>
		public string GetAchievementTextForKey(string key)
		{
			if(_achievementText.ContainsKey(key))
			{
				return _achievementText[key];
			}
			else
			{
				return key;
			}
		}

		/// <summary>
		/// Unlike the text lookup, an unknown key throws KeyNotFoundException here.
		/// </summary>
		public string GetAchievementDescriptionForKey(string key)
		{
			return _achievementDescription[key];
		}
    }
}
