/*
 * Shows achievement and level-high-score notices as a centered label that fades out and narrows
 * over four seconds. A half-second Tick starts a background task. The task asks the score's
 * Achievements object to check, then fills the label and starts the countdown through
 * DisplayAchievementIfAvailable. A per-frame TickAnimation drives opacity and width from that
 * countdown, and Tick hides the label once it has run below zero. _textVisible is shared by all
 * three and keeps a new check from starting while a notice is on screen, so notices appear one
 * after another.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Helpers;
using System.Threading.Tasks;

namespace Obnelio.ToadsWorld.Layers.Game
{
    public class AchievementLayer : CCLayer
    {
        private CCLabel _achievementLabel;
        /// <summary>
        /// Seconds left in the current notice; counts down from _achievementTextDisplayTotalTime
        /// and goes below zero once the notice has run out.
        /// </summary>
        private float _achievementTextDisplayTimeAccumulator;
        private float _achievementTextDisplayTotalTime;
        /// <summary>
        /// True from the moment a notice is set until Tick hides it; it gates both new checks and
        /// the animation.
        /// </summary>
        private bool _textVisible;
        /// <summary>
        /// Most recent background check; null until the first Tick.
        /// </summary>
        private Task _checkTask;

        public AchievementLayer()
        {
            var resolution = SceneManager.Current.GameView.DesignResolution;

            _achievementLabel = new CCLabel(SceneManager.Current.Font, "Dummy", CCSize.Zero, CCLabelFormat.BitMapFont);
            _achievementLabel.Position = new CCPoint(resolution.Width / 2, resolution.Height / 2);
            _achievementLabel.AnchorPoint = new CCPoint(0.5f, 0.5f);
            _achievementLabel.Opacity = 255;
            _achievementLabel.Visible = false;
            _achievementLabel.Scale = 0.5f * SceneManager.Current.FontScale;
            AddChild(_achievementLabel);

            _achievementTextDisplayTimeAccumulator = 0;
            _achievementTextDisplayTotalTime = 4;
            _textVisible = false;

            // Checks run twice a second, while the fade animation runs every frame.
            Schedule(Tick, 0.5f);
            Schedule(TickAnimation, interval: 0.0f);
        }

        public void Tick(float dt)
        {
            var achievements = SceneManager.Current.GetScore().GetAchievements();

            // The check runs on a background task; the next one starts only once it has finished.
            if (!_textVisible && (_checkTask == null || _checkTask.IsCompleted))
            {
                _checkTask = new Task(() =>
                {
                    achievements.CheckAchievements();
                    DisplayAchievementIfAvailable(achievements);
                });
                _checkTask.Start();
            }

            // TickAnimation leaves the countdown below zero after each frame once the notice has
            // run out, which is the signal that it has finished.
            if (_achievementTextDisplayTimeAccumulator < 0 && _textVisible)
            {
                _textVisible = false;
                _achievementLabel.Opacity = 0;
                _achievementLabel.Visible = false;
                _achievementLabel.Opacity = 255;
                _achievementTextDisplayTimeAccumulator = 0;
            }
        }

        public void TickAnimation(float dt)
        {
            if (!_textVisible)
            {
                return;
            }

            // Clamps to zero so the last frames draw at zero opacity and width instead of
            // computing from a negative value.
            if (_achievementTextDisplayTimeAccumulator < 0)
            {
                _achievementTextDisplayTimeAccumulator = 0;
            }

            // Opacity and horizontal scale follow the fraction of time left: with 2 of 4 seconds
            // left, opacity is (byte)(0.5 * 255) = 127 and ScaleX is half of FontScale.
            _achievementLabel.Opacity = (byte)(((_achievementTextDisplayTimeAccumulator) / _achievementTextDisplayTotalTime) * 255f);
            _achievementLabel.ScaleX = (_achievementTextDisplayTimeAccumulator / _achievementTextDisplayTotalTime) * SceneManager.Current.FontScale;
            _achievementTextDisplayTimeAccumulator -= dt;
        }

        private void DisplayAchievementIfAvailable(Achievements.Achievements achievements)
        {
            // A new level high score takes precedence over queued achievements, and clearing the
            // flag means it is announced only once.
            if (ScoreManager.Current.IsNewLevelHighScore)
            {
                ScoreManager.Current.IsNewLevelHighScore = false;

                // Resetting the countdown to the full total starts the fade from full opacity and
                // width.
                _achievementTextDisplayTimeAccumulator = _achievementTextDisplayTotalTime;
                _textVisible = true;

                _achievementLabel.Text = "New Level High Score";
                _achievementLabel.Visible = true;
            }
            else
            {
                var achievementKey = achievements.GetNextAchievementKeyFromQueueIfAvailable();
                if (achievementKey != null)
                {
                    _achievementTextDisplayTimeAccumulator = _achievementTextDisplayTotalTime;
                    _textVisible = true;
                    var achievementValueText = achievements.GetAchievementTextForKey(achievementKey);
                    // When the key has no text, the key itself is shown.
                    if (achievementValueText == null)
                    {
                        achievementValueText = achievementKey;
                    }
                    _achievementLabel.Text = achievementValueText;
                    _achievementLabel.Visible = true;
                }
            }
        }
    }
}
