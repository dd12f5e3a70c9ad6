/*
 * Checks game rules on plain objects: best score per level, time bonus, energy loss, score
 * multiplier, the in-a-row insect streak and the SecurityService round trip. The singletons are
 * reset before each test, and one private SceneManager field is set by reflection.
 */
using System.Reflection;
using Obnelio.ToadsWorld;
using Obnelio.ToadsWorld.Achievements;
using Obnelio.ToadsWorld.Score;
using Xunit;

namespace ToadsWorld.Tests
{
    /// <summary>Rules that need little of the engine.</summary>
    public class RulesTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each one starts from freshly reset
        /// singletons.
        /// </summary>
        public RulesTests()
        {
            Game.ResetSingletons();
        }

        [Fact]
        public void LevelScoresKeepTheBestScorePerLevel()
        {
            var scores = new LevelScores();
            // SetScore returns true only when a level's best rises. The level 4 entry with 0
            // returns false but still counts toward the total of 2.
            Assert.True(scores.SetScore(3, 500));
            Assert.False(scores.SetScore(3, 400));
            Assert.True(scores.SetScore(3, 700));
            Assert.False(scores.SetScore(4, 0));
            Assert.Equal(700, scores.Find(s => s.Level == 3).Score);
            Assert.Equal(2, scores.Count);
        }

        [Fact]
        public void TimeBonusClampsAtZeroAndKeepsTheLastLevelsBonus()
        {
            var bonus = new TimeBonus();
            bonus.AddLevelTime(3.5f);
            // 1750 for 3.5 seconds is 500 points per second. Resetting moves the time into the
            // last-level value, and subtracting 2 from 1 clamps at 0.
            Assert.Equal(1750, bonus.GetTimeBonusScore());
            bonus.ResetLevelBonusTime();
            Assert.Equal(3.5f, bonus.GetLastLevelBonusTime());
            Assert.Equal(0f, bonus.GetTotalBonusTime());
            bonus.AddLevelTime(1f);
            bonus.DecreaseBonusTime(2f);
            Assert.Equal(0f, bonus.GetTotalBonusTime());
        }

        [Fact]
        public void EnergyLossGrowsPerLevelAndStopsAtZero()
        {
            var score = new Score();
            score.Reset();
            // The private level field is forced to 5. AddEnergy(2) caps at 1, so energy can never
            // start above 1. The drop to 0.4 therefore takes at least 0.6 for a requested 0.5,
            // which is the per-level growth being tested.
            typeof(SceneManager).GetField("_currentLevel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(SceneManager.Current, 5);
            score.DecrementEnergy(0.5f);
            Assert.Equal(0.4f, score.GetCurrentEnergy(), 4);
            score.DecrementEnergy(1f);
            Assert.Equal(0f, score.GetCurrentEnergy());
            Assert.True(score.IsDead());
            score.AddEnergy(2f);
            Assert.Equal(1f, score.GetCurrentEnergy());

            SceneManager.Current.IsCheatModeOn = true;
            score.DecrementEnergy(1f);
            Assert.Equal(1f, score.GetCurrentEnergy());
        }

        [Fact]
        public void MultiplierScalesAddedScore()
        {
            var score = new Score();
            score.Reset();
            score.AddScore(25);
            score.SetScoreMultiplier(2);
            // The multiplier only scales score added after it is set: 25 + 25 × 2 = 75.
            score.AddScore(25);
            Assert.Equal(75, score.ScoreValue);
        }

        [Fact]
        public void TenInsectsInARowStartSuperFlowAndAMissEndsIt()
        {
            var state = new AchievementState();
            for (int i = 0; i < 9; i++) state.IncrementHitNumberOfInsectsInARow();
            Assert.False(state.IsInSuperFlowMode());
            Assert.Equal(0, state.maxNumberOfInsectsInARowTotal);
            // Nine hits give no super flow. After twelve the maximum is 2, which counts only the
            // hits beyond the tenth. A miss ends super flow but keeps that maximum.
            for (int i = 0; i < 3; i++) state.IncrementHitNumberOfInsectsInARow();
            Assert.True(state.IsInSuperFlowMode());
            Assert.Equal(2, state.maxNumberOfInsectsInARowTotal);
            state.ResetSuperFlowMode();
            Assert.False(state.IsInSuperFlowMode());
            Assert.True(state.superFlowBrokeTotal);
            Assert.Equal(2, state.maxNumberOfInsectsInARowTotal);
            // The goal for level 3 in super flow is judged at the end of level 3.
            Assert.Equal("kAchievementKey27", new Achievement27(new AchievementState(), new AchievementText()).CheckForLevelAchievementKey(3));
            // The fresh state earns the level 3 key, while the state whose super flow was broken
            // earns nothing.
            Assert.Null(new Achievement27(state, new AchievementText()).CheckForLevelAchievementKey(3));
        }

        [Fact]
        public void SecurityServiceGivesBackWhatItEncryptedAndNullForAnythingElse()
        {
            var encrypted = SecurityService.Encrypt("True", "key");
            Assert.NotEqual("True", encrypted);
            Assert.Equal("True", SecurityService.Decrypt(encrypted, "key"));
            Assert.Null(SecurityService.Decrypt(encrypted, "other key"));
            Assert.Null(SecurityService.Decrypt("False", "key"));
            var saved = SecurityService.Encrypt("[{\"Level\":1,\"ScoreValue\":900}]", "key");
            var changed = saved.ToCharArray();
            // Flips the middle character to A, or to B if it already was A. A single changed
            // character must make decryption return null.
            changed[saved.Length / 2] = changed[saved.Length / 2] == 'A' ? 'B' : 'A';
            Assert.Null(SecurityService.Decrypt(new string(changed), "key"));
        }
    }
}
