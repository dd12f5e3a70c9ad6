/*
 * Shows a clock icon and a one-decimal time label. It first counts down the time bonus left from
 * the previous level, then shows the remaining level time once that is 20 or less. The constructor
 * loads the bonus from the score's TimeBonus and schedules AddBonusTick, which drains it with a
 * tick sound after a short delay. While _timeBonusTime is above zero, SetTime ignores the game's
 * time and keeps the clock lit. GetNegativeBonusScore lets HudLayer subtract the bonus not yet
 * counted from the displayed score.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Score;
using System;

namespace Obnelio.ToadsWorld.Layers.Game
{
    public class HudTime : CCNode
    {
        private readonly CCSprite _clockSprite;
        private readonly CCLabel _timeBmLabel;
        private int _timeValue;
        /// <summary>
        /// Seconds to wait before the bonus starts draining.
        /// </summary>
        private float _waitBeforeStart;
        private readonly TimeBonus _timeBonus;
        /// <summary>
        /// Bonus seconds still to count down; zero means counting is over and SetTime takes over
        /// the label.
        /// </summary>
        private float _timeBonusTime;

        public HudTime()
        {
            _timeBmLabel = new CCLabel(SceneManager.Current.Font, "", CCSize.Zero, CCLabelFormat.BitMapFont);
            _timeBmLabel.Position = new CCPoint(22f, 0f);
            _timeBmLabel.AnchorPoint = new CCPoint(0f, 1f);
            _timeBmLabel.Scale = 0.35f * SceneManager.Current.FontScale;
            _timeBmLabel.Opacity = 255;
            AddChild(_timeBmLabel);

            _clockSprite = new CCSprite("sprite_clock.png");
            _clockSprite.Position = new CCPoint(0f, 3f);
            _clockSprite.AnchorPoint = new CCPoint(0f, 1f);
            _clockSprite.Scale = 0.75f;
            AddChild(_clockSprite);

            SetTime(0f, false);
            // Forces the next SetTimeDirect to rewrite the label.
            _timeValue = -1;

            _waitBeforeStart = 0.75f;

            _timeBonus = SceneManager.Current.GetScore().GetTimeBonus();
            _timeBonusTime = _timeBonus.GetLastLevelBonusTime();
            SetTimeDirect(_timeBonusTime);

            Schedule(AddBonusTick, 0.05f);
        }

        public int GetNegativeBonusScore()
        {
            return -_timeBonus.ConvertTimeBonusToScore(_timeBonusTime);
        }

        public void AddBonusTick(float dt)
        {
            if (_timeBonusTime > 0f)
            {
                _waitBeforeStart -= dt;
                if (_waitBeforeStart <= 0f)
                {
                    // Drains seven times faster than real time, about 0.35 per tick at the 0.05 s
                    // interval, so a 7-second bonus takes about a second after the wait.
                    _timeBonusTime -= dt * 7f;
                    SetTimeDirect(_timeBonusTime);
                    if (_timeBonusTime > 0f)
                    {
                        CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_food.wav");
                    }
                    else
                    {
                        // Clamps so the bonus never goes negative; since the outer check then
                        // fails, the end sound plays only once.
                        _timeBonusTime = 0f;
                        CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_food_bonus.wav");
                    }
                }

                _timeBmLabel.Visible = true;
                _clockSprite.Visible = true;
            }
        }

        public void SetTime(float timeBonus, bool powerMode)
        {
            var highlightTime = false;

            if (_timeBonusTime <= 0f)
            {
                var displayTimeBmLabel = SetTimeDirect(timeBonus);
                // The label shows only when SetTimeDirect accepted the time, that is at 20 seconds
                // or less; power mode lights the clock regardless.
                _timeBmLabel.Visible = displayTimeBmLabel;
                highlightTime = displayTimeBmLabel;
            }
            else
            {
                highlightTime = true;
            }

            if (powerMode)
            {
                highlightTime = true;
            }

            _clockSprite.Visible = highlightTime;
        }

        public bool SetTimeDirect(float timeBonus)
        {
            if (_timeBonusTime > 0f || timeBonus <= 20)
            {
                // Truncates to one decimal place: 12.37 becomes 12.3, and negative times are
                // displayed as 0.
                var newTimeValue = (float)Math.Floor(timeBonus * 10) / 10;
                if (newTimeValue != _timeValue)
                {
                    _timeValue = (int)newTimeValue;
                    _timeBmLabel.Text = string.Format("{0}", Math.Max(0, newTimeValue));
                }
                return true;
            }
            return false;
        }
    }
}
