/*
 * Keeps overall scores, per-level best scores and unlocked achievements in the CocosSharp user
 * defaults, each under its own key as one encrypted JSON string. Every save reads the whole stored
 * collection, changes it in memory, then rewrites and flushes it, so callers never hold stored
 * state between calls. Score and achievement saves first submit to the game service held by
 * SceneManager and record whether that worked in an IsUploaded flag. UploadOfflineData later
 * retries every item still flagged false and writes the new flags back.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Achievements;
using Obnelio.ToadsWorld.Score;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Obnelio.ToadsWorld
{
    public class ScoreManager
    {
        #region Constants & Variables
        //these names are the keys used to store the values in the user defaults
        private const string kScoreKey = "Scores";
        private const string kLevelScoresKey = "LevelScores";
        private const string kAchievementKey = "AchievementKeys";

        private static ScoreManager _scoreManager = null;
        #endregion

        #region Public Properties
        /// <summary>
        /// Written only by SaveLevelScore, and only when its level and score checks pass; otherwise
        /// it keeps whatever value the previous call left.
        /// </summary>
        public bool IsNewLevelHighScore { get; set; }

        /// <summary>
        /// The single instance is created on the first access and reused after that.
        /// </summary>
        public static ScoreManager Current
        {
            get
            {
                if (_scoreManager == null)
                {
                    _scoreManager = new ScoreManager();
                }
                return _scoreManager;
            }
        }
        #endregion

        #region Constructors
        public ScoreManager()
        {
        }
        #endregion

        #region Save / Load Score
        /// <summary>
        /// Returns a new list on every call, built from storage, so changes to it persist only when
        /// passed to SaveScores.
        /// </summary>
        public List<Score.Score> GetScores()
        {
            CCUserDefault userDefault = CCUserDefault.SharedUserDefault;

            List<Score.Score> scores = null;

            // A null default tells a missing key apart from stored data; a missing key yields an
            // empty list.
            string itemJson = userDefault.GetStringForKey(kScoreKey, null);
            if (itemJson != null)
            {
                scores = DecryptAndDeserialize<List<Score.Score>>(itemJson);
            }
            else
            {
                scores = new List<Score.Score>();
            }

            return scores;
        }

        public void SaveScore(Score.Score score)
        {
            // The submit happens before storing, so the stored flag records this attempt; a failed
            // submit leaves IsUploaded false for UploadOfflineData to retry.
            bool uploaded = SceneManager.Current.GameService.SubmitOverallScore(score.ScoreValue);
            score.IsUploaded = uploaded;

            CCUserDefault userDefault = CCUserDefault.SharedUserDefault;
            // The new score is appended to everything already stored and the whole list is written
            // back, so duplicates are kept as separate entries.
            var allScores = GetScores();
            allScores.Add(score);
            string itemJson = SerializeAndEncrypt(allScores);
            userDefault.SetStringForKey(kScoreKey, itemJson);
            userDefault.Flush();
        }

        /// <summary>
        /// Replaces the stored overall score list wholesale with the list given.
        /// </summary>
        public void SaveScores(List<Score.Score> scores)
        {
            CCUserDefault userDefault = CCUserDefault.SharedUserDefault;
            string itemJson = SerializeAndEncrypt(scores);
            userDefault.SetStringForKey(kScoreKey, itemJson);
            userDefault.Flush();
        }

        /// <summary>
        /// Same pattern as GetScores: a missing key gives a new empty LevelScores.
        /// </summary>
        public LevelScores GetLevelScores()
        {
            CCUserDefault userDefault = CCUserDefault.SharedUserDefault;

            LevelScores levelScores = null;

            string itemJson = userDefault.GetStringForKey(kLevelScoresKey, null);
            if (itemJson != null)
            {
                levelScores = DecryptAndDeserialize<LevelScores>(itemJson);
            }
            else
            {
                levelScores = new LevelScores();
            }

            return levelScores;
        }

        public void SaveLevelScore(Score.Score score)
        {
            int level = score.Level;
            // Only levels 1 to 10 with a positive ScoreValue are stored; for example level 11, or
            // level 3 with ScoreValue 0, saves nothing and leaves IsNewLevelHighScore unchanged.
            if (level > 0 && level <= 10 && score.ScoreValue > 0)
            {
                // ScoreValue only gates the save; what is submitted and stored is
                // GetScoreOfPreviousLevel truncated to int.
                bool uploaded = SceneManager.Current.GameService.SubmitLevelScore(level, (int)score.GetScoreOfPreviousLevel());

                CCUserDefault userDefault = CCUserDefault.SharedUserDefault;
                var levelScores = GetLevelScores();
                // The boolean SetScore returns becomes the high score flag, and the uploaded flag
                // is set for the same level afterwards.
                IsNewLevelHighScore = levelScores.SetScore(score.Level, (int)score.GetScoreOfPreviousLevel());
                levelScores.SetUploaded(score.Level, uploaded);
                string itemJson = SerializeAndEncrypt(levelScores);
                userDefault.SetStringForKey(kLevelScoresKey, itemJson);
                userDefault.Flush();
            }
        }

        /// <summary>
        /// Writes under the same key GetLevelScores reads; UploadOfflineData passes the LevelScores
        /// it loaded here.
        /// </summary>
        public void SaveLevelScores(List<LevelScore> levelScores)
        {
            CCUserDefault userDefault = CCUserDefault.SharedUserDefault;
            string itemJson = SerializeAndEncrypt(levelScores);
            userDefault.SetStringForKey(kLevelScoresKey, itemJson);
            userDefault.Flush();
        }

        public List<UnlockedAchievement> GetUnlockedAchievements()
        {
            List<UnlockedAchievement> unlockedAchievements;
            string itemJson = CCUserDefault.SharedUserDefault.GetStringForKey(kAchievementKey, null);
            if (itemJson != null)
            {
                unlockedAchievements = DecryptAndDeserialize<List<UnlockedAchievement>>(itemJson);
            }
            else
            {
                unlockedAchievements = new List<UnlockedAchievement>();
            }

            return unlockedAchievements;
        }

        public void SaveUnlockedAchievements(List<UnlockedAchievement> unlockedAchievements)
        {
            CCUserDefault userDefault = CCUserDefault.SharedUserDefault;
            string itemJson = SerializeAndEncrypt(unlockedAchievements);
            userDefault.SetStringForKey(kAchievementKey, itemJson);
            userDefault.Flush();
        }

        /// <summary>
        /// On a missing key the score gets an empty unlocked list and no group evaluation is run.
        /// If the stored data decodes to null, the score's achievements are left untouched.
        /// </summary>
        public void LoadAchievements(Score.Score score)
        {
            string itemJson = CCUserDefault.SharedUserDefault.GetStringForKey(kAchievementKey, null);
            if (itemJson != null)
            {
                List<UnlockedAchievement> unlockedAchievements = DecryptAndDeserialize<List<UnlockedAchievement>>(itemJson);
                if (unlockedAchievements != null)
                {
                    // Only the keys are handed over; the upload flags stay in storage.
                    score.GetAchievements().SetUnlockedAchievements(unlockedAchievements.Select(x => x.AchievementKey).ToList());
                    score.GetAchievements().EvaluateActiveAchievementGroup();
                }
            }
            else
            {
                score.GetAchievements().SetUnlockedAchievements(new List<string>());
            }
        }

        public void SaveAchievements(string newAchievementKey)
        {
            //save unlocked achievements adding any new achievement
            CCUserDefault userDefault = CCUserDefault.SharedUserDefault;
            var unlockedAchievements = GetUnlockedAchievements();
            // With a null key nothing is submitted or added, and the stored list is simply
            // rewritten.
            if (newAchievementKey != null)
            {
                bool uploaded = SceneManager.Current.GameService.UnlockAchievement(newAchievementKey);
                unlockedAchievements.Add(new UnlockedAchievement() { AchievementKey = newAchievementKey, IsUploaded = uploaded });
            }
            string itemJson = SerializeAndEncrypt(unlockedAchievements);
            userDefault.SetStringForKey(kAchievementKey, itemJson);
            userDefault.Flush();
        }

        /// <summary>
        /// Retries each overall score, level score and achievement whose IsUploaded is false, one
        /// game service call per item, and counts the successes.
        /// </summary>
        public void UploadOfflineData()
        {
            //upload overall scores that have not been uploaded yet
            List<Score.Score> scores = GetScores();
            // The filter is lazy and runs during the foreach. The flags are set on the objects
            // inside scores, so SaveScores below stores them.
            var scoresToUpload = scores.Where(x=>!x.IsUploaded);
            int scoresUploaded = 0;
            foreach (var score in scoresToUpload)
            {
                score.IsUploaded = SceneManager.Current.GameService.SubmitOverallScore(score.ScoreValue);
                if (score.IsUploaded)
                {
                    scoresUploaded++;
                }
            }

            //upload level scores that have not been uploaded yet
            LevelScores levelScores = GetLevelScores();
            var levelScoresToUpload = levelScores.Where(x=>!x.IsUploaded);
            int levelScoresUploaded = 0;
            foreach(var levelScore in levelScoresToUpload)
            {
                levelScore.IsUploaded = SceneManager.Current.GameService.SubmitLevelScore(levelScore.Level, levelScore.Score);
                if (levelScore.IsUploaded)
                {
                    levelScoresUploaded++;
                }
            }

            //upload achievements that have not been uploaded yet
            List<UnlockedAchievement> unlockedAchievements = GetUnlockedAchievements();
            var unlockedAchievementsToUpload = unlockedAchievements.Where(x => !x.IsUploaded);
            int achievementsUploaded = 0;
            foreach (var achievement in unlockedAchievementsToUpload)
            {
                achievement.IsUploaded = SceneManager.Current.GameService.UnlockAchievement(achievement.AchievementKey);
                if (achievement.IsUploaded)
                {
                    achievementsUploaded++;
                }
            }

            //save uploaded state
            SaveScores(scores);
            SaveLevelScores(levelScores);
            SaveUnlockedAchievements(unlockedAchievements);

            //create a status message and show it to the user
            List<string> newValues = new List<string>();
            if (scoresUploaded > 0)
            {
                // With 2 scores, no level scores and 1 achievement, newValues holds two entries
                // and the message reads "Uploaded 2 overall high score and 1 achievement from
                // games played offline".
                newValues.Add(string.Format("{0} overall high score", scoresUploaded));
            }
            if (levelScoresUploaded > 0)
            {
                newValues.Add(string.Format("{0} level high score", levelScoresUploaded));
            }
            if (achievementsUploaded > 0)
            {
                newValues.Add(string.Format("{0} achievement", achievementsUploaded));
            }

            // With no successes newValues is empty, uploadMessage stays empty and no message is
            // shown.
            string uploadMessage = string.Empty;
            if (newValues.Count == 1)
            {
                uploadMessage = newValues[0];
            }
            else if (newValues.Count == 2)
            {
                uploadMessage = newValues[0] + " and " + newValues[1];
            }
            else if (newValues.Count == 3)
            {
                uploadMessage = newValues[0] + ", " + newValues[1] + " and " + newValues[2];
            }

            if (newValues.Count > 0)
            {
                // The message is shown only when at least one item uploaded.
                SceneManager.Current.ApplicationService.ShowMessage("Google Play Games", string.Format("Uploaded {0} from games played offline", uploadMessage));
            }
        }

        /// <summary>
        /// Clears all three keys; whether they read back as null or as an empty string, the getters
        /// then return empty collections.
        /// </summary>
        public void ResetScoresAndAchievements()
        {
            CCUserDefault userDefault = CCUserDefault.SharedUserDefault;
            userDefault.SetStringForKey(kAchievementKey, null);
            userDefault.SetStringForKey(kScoreKey, null);
            userDefault.SetStringForKey(kLevelScoresKey, null);
            userDefault.Flush();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Null data is never serialized and yields null. Anything else is JSON encoded, then
        /// encrypted with a fixed key.
        /// </summary>
        private string SerializeAndEncrypt(object data)
        {
            string serializedAndEncrypted = null;

            if (data != null)
            {
                string serialized = JsonConvert.SerializeObject(data);
                serializedAndEncrypted = SecurityService.Encrypt(serialized, "SCORE_ENCRYPTION_KEY_PLACEHOLDER");
            }

            return serializedAndEncrypted;
        }

        /// <summary>
        /// Both empty input and a null decrypt result give a fresh T, so callers get an empty
        /// collection instead of an exception. JSON text "null" still deserializes to null, which
        /// LoadAchievements checks for.
        /// </summary>
        private T DecryptAndDeserialize<T>(string encryptedJson) where T : new()
        {
            if (string.IsNullOrEmpty(encryptedJson))
            {
                return new T();
            }

            string decrypted = SecurityService.Decrypt(encryptedJson, "SCORE_ENCRYPTION_KEY_PLACEHOLDER");

            if (decrypted == null)
            {
                return new T();
            }

            return JsonConvert.DeserializeObject<T>(decrypted);
        }
        #endregion
    }
}
