/*
 * Tracks one run's score, energy, score multiplier and level, and owns the run's time bonus and
 * achievements objects. Reset fills in the starting values. Until Reset runs, the multiplier is 0,
 * so AddScore adds nothing, and energy is 0, so IsDead returns true.
 */
using Obnelio.ToadsWorld.Shared;
using Obnelio.ToadsWorld.Achievements;
using Newtonsoft.Json;

namespace Obnelio.ToadsWorld.Score
{
    public class Score
    {
        private float _energy;
        private int _scoreMultiplier;
        private int _lastLevelScore;

        private TimeBonus _timeBonus;

        private Obnelio.ToadsWorld.Achievements.Achievements _achievements;

        public string PlayerName { get; set; }
        public int Level { get; set; }
        public int ScoreValue { get; set; }
        public bool IsUploaded { get; set; }

        public Score()
        {
            _timeBonus = new TimeBonus();
            _achievements = new Obnelio.ToadsWorld.Achievements.Achievements();
        }

        public void Reset()
        {
            PlayerName = SettingsManager.Current.PlayerName;
            ScoreValue = 0;
            Level = 1;
            _energy = 1;
            _scoreMultiplier = 1;
            _lastLevelScore = 0;
            _timeBonus.Reset();
            _achievements.Reset();
        }

        public void StartNextLevel(int levelNumber)
        {
            // Snapshots the running total, so GetScoreOfPreviousLevel reports only the points
            // earned since this call.
            _lastLevelScore = ScoreValue;
            Level = levelNumber + 1;
            _achievements.StartNextLevel(Level);
        }

        public void AddScore(int score)
        {
            // For example, 10 points at multiplier 3 add 30.
            ScoreValue += (score * _scoreMultiplier);
        }

        public void SetScoreMultiplier(int scoreMultiplier)
        {
            _scoreMultiplier = scoreMultiplier;
        }

        public long GetScoreOfPreviousLevel()
        {
            return ScoreValue - _lastLevelScore;
        }

        public long GetLastLevelScore()
        {
            return _lastLevelScore;
        }

        public long ConvertTimeBonusToScore(float timeBonus)
        {
            // Gives 500 points per unit, rounded to the nearest point for positive values: 0.0031
            // gives 1.55 + 0.5 = 2.05, truncated to 2.
            return (long)((timeBonus * 500) + 0.5f);
        }

        public float GetCurrentEnergy()
        {
            return _energy;
        }

        public bool IsDead()
        {
            return (_energy <= 0);
        }

        public void DecrementEnergy(float energy)
        {
            // In cheat mode the player loses no energy.
            if (SceneManager.Current.IsCheatModeOn)
            {
                return;
            }
            var level = SceneManager.Current.GetCurrentLevel();
            // Damage rises 4% per level, so at level 5 a loss of 0.1 costs 0.12; the result is
            // clamped at 0.
            _energy -= (energy * (1.0f + level * 0.04f));
            if (_energy < 0)
            {
                _energy = 0;
            }
        }

        public void AddEnergy(float energy)
        {
            _energy += energy;
            // Energy is capped at 1, the value Reset starts it at.
            if (_energy > 1)
            {
                _energy = 1;
            }
        }

        public void AddLevelBonusEnergy(float energy)
        {
            _energy += energy;
            if (_energy > 1)
            {
                _energy = 1;
            }
        }

        public void AddTimeBonusToScore()
        {
            // The time bonus is added without the score multiplier, and the level bonus time is
            // reset afterwards.
            ScoreValue += _timeBonus.GetTimeBonusScore();
            _timeBonus.ResetLevelBonusTime();
        }

        public AchievementState GetAchievementState()
        {
            return _achievements.GetAchievementState();
        }

        public Obnelio.ToadsWorld.Achievements.Achievements GetAchievements()
        {
            return _achievements;
        }

        /// <summary>
        /// Orders by ScoreValue alone, returning 1, −1 or 0.
        /// </summary>
        public int Compare(Score otherObject)
        {
            if (this.ScoreValue > otherObject.ScoreValue)
            {
                return 1;
            }
            if (this.ScoreValue < otherObject.ScoreValue)
            {
                return -1;
            }
            return 0;
        }

        public TimeBonus GetTimeBonus()
        {
            return _timeBonus;
        }
    }
}
