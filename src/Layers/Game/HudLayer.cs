/*
 * Builds the in-game heads-up display: score at top left, the time readout below it, the energy
 * bar at top center and a pause button at top right. It also shows a level title and, on level 0,
 * control hints. Game code pushes values in through SetScore, SetTime and SetEnergy, which forward
 * to HudTime and HudFoodBar. SetScore also adds in HudTime's negative bonus score. The hints and
 * the title each have their own scheduled tick that waits four seconds, fades them one opacity
 * step per frame, then removes them and unschedules itself. Escape, Pause, and gamepad Start or
 * Back all trigger the pause button's Activate.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Helpers;

namespace Obnelio.ToadsWorld.Layers.Game
{
    public class HudLayer : CCLayer
    {
        private readonly CCLabel _scoreBmLabel;
        private readonly HudTime _time;
        private readonly HudFoodBar _foodBar;
        private readonly CCLabel _leftHintLabel;
        private readonly CCLabel _rightHintLabel;
        /// <summary>
        /// Seconds since the hints appeared; used only on level 0.
        /// </summary>
        private float _hintTimeAccumulator;
        private readonly CCSprite _levelTitleSprite;
        /// <summary>
        /// Last score written to the label, kept so unchanged scores skip the text update.
        /// </summary>
        private int _scoreValue;
        private float _levelTitleTimeAccumulator;
        private CCMenuItemSpriteOverlay _pauseButton;

        public HudLayer()
        {
            var resolution = SceneManager.Current.GameView.DesignResolution;

            _scoreBmLabel = new CCLabel(SceneManager.Current.Font, "", CCSize.Zero, CCLabelFormat.BitMapFont);
            _scoreBmLabel.Position = new CCPoint(10f, resolution.Height - 20f);
            _scoreBmLabel.AnchorPoint = new CCPoint(0f, 0.5f);
            _scoreBmLabel.Scale = 0.65f * SceneManager.Current.FontScale;
            _scoreBmLabel.Opacity = 255;

            AddChild(_scoreBmLabel);

            _time = new HudTime();
            _time.Position = new CCPoint(10f, resolution.Height - 40f);
            AddChild(_time);

            _foodBar = new HudFoodBar();
            _foodBar.Position = new CCPoint(resolution.Width / 2, resolution.Height - 20);
            AddChild(_foodBar);

            // SetScore reads _time, so the time node has to exist before this call.
            SetScore(0);

            _pauseButton = new CCMenuItemSpriteOverlay(
                new CCSprite("sprite_ui_hud_button_pause.png"),
                new CCSprite("sprite_ui_hud_button_pause.png"),
                PauseGame);
            var pauseMenu = new CCMenu(_pauseButton);
            pauseMenu.Position = new CCPoint(resolution.Width - 20f, resolution.Height - 20f);
            pauseMenu.Opacity = 255;
            AddChild(pauseMenu);

            // Hint
            if (SceneManager.Current.GetCurrentLevel() == 0)
            {
                var leftHintString = string.Empty;
                var rightHintString = string.Empty;

                if (CCDevice.IsTouchScreenPresent)
                {
                    // The left label describes the left half of the screen, which FrogLayer treats
                    // as jump unless controls are switched.
                    leftHintString = SettingsManager.Current.UserControlSwitched ? "Push here\nto run" : "Push here\nto jump";
                    rightHintString = SettingsManager.Current.UserControlSwitched ? "Push here\nto jump" : "Push here\nto run";
                }
                else if (CCDevice.IsGamepadPresent)
                {
                    leftHintString = "Gamepad\n" + SettingsManager.Current.GamepadButtonJumpString + "\nto jump";
                    rightHintString = "Gamepad\n" + SettingsManager.Current.GamepadButtonMoveString + "\nto run";
                }
                else if (CCDevice.IsKeyboardPresent)
                {
                    leftHintString = "Keyboard\n" + SettingsManager.Current.KeyboardKeyJumpString + "\nto jump";
                    rightHintString = "Keyboard\n" + SettingsManager.Current.KeyboardKeyMoveString + "\nto run";
                }

                _leftHintLabel = new CCLabel(SceneManager.Current.Font, leftHintString, CCSize.Zero, CCLabelFormat.BitMapFont);
                _leftHintLabel.Position = new CCPoint(90f, 50f);
                _leftHintLabel.Scale = 0.45f * SceneManager.Current.FontScale;
                _leftHintLabel.Opacity = 200;
                AddChild(_leftHintLabel);
                _rightHintLabel = new CCLabel(SceneManager.Current.Font, rightHintString, CCSize.Zero, CCLabelFormat.BitMapFont);
                _rightHintLabel.Position = new CCPoint(resolution.Width - 90f, 50f);
                _rightHintLabel.Scale = 0.45f * SceneManager.Current.FontScale;
                _rightHintLabel.Opacity = 200;
                AddChild(_rightHintLabel);

                _hintTimeAccumulator = 0f;

                Schedule(HintTick);
            }

            // Level Title
            var level = SceneManager.Current.GetCurrentLevel();
            // Title frames are named by the one-based level, so level 0 uses
            // sprite_text_level1.png.
            var frame = CCSpriteFrameCache.SharedSpriteFrameCache[string.Format("sprite_text_level{0}.png", level + 1)];
            _levelTitleSprite = new CCSprite(frame);
            // Subtracts the frame's pixel offset, divided by RenderTargetScale, from the
            // horizontal center.
            _levelTitleSprite.Position = new CCPoint(resolution.Width / 2 - frame.OffsetInPixels.X / SceneManager.Current.RenderTargetScale, 25f);
            _levelTitleSprite.AnchorPoint = new CCPoint(0.5f, 0f);
            AddChild(_levelTitleSprite);
            // Reset after the SetScore call above so that a later SetScore rewrites the label
            // unless its total is exactly -1.
            _scoreValue = -1;
            _levelTitleTimeAccumulator = 0;

            // Input
            var listenerKeyboard = new CCEventListenerKeyboard();
            listenerKeyboard.OnKeyPressed = OnKeyPressed;
            AddEventListener(listenerKeyboard, this);

            var listenerGamepad = new CCEventListenerGamePad();
            listenerGamepad.OnButtonStatus = OnGamepadButtonStatus;
            AddEventListener(listenerGamepad, this);

            Schedule(LevelTitleTick);
        }

        private void OnKeyPressed(CCEventKeyboard keyEvent)
        {
            if (keyEvent.Keys == CCKeys.Escape || keyEvent.Keys == CCKeys.Pause)
            {
                // Activate runs the same PauseGame callback as a tap on the button.
                _pauseButton.Activate();
            }
        }

        private void OnGamepadButtonStatus(CCEventGamePadButton buttonEvent)
        {
            if (buttonEvent.Start == CCGamePadButtonStatus.Pressed || buttonEvent.Back == CCGamePadButtonStatus.Pressed)
            {
                _pauseButton.Activate();
            }
        }

        public void HintTick(float dt)
        {
            _hintTimeAccumulator += dt;

            // After four seconds, opacity drops by one each frame, so hints starting at 200 vanish
            // 200 frames later, about 3.3 seconds at 60 fps.
            if (_hintTimeAccumulator > 4f)
            {
                _leftHintLabel.Opacity = (byte)(_leftHintLabel.Opacity - 1);
                _rightHintLabel.Opacity = (byte)(_rightHintLabel.Opacity - 1);
            }

            // Both hints fade in step, so the left label's opacity decides when both are removed.
            if (_leftHintLabel.Opacity <= 0)
            {
                RemoveChild(_leftHintLabel);
                RemoveChild(_rightHintLabel);
                Unschedule(HintTick);
            }
        }

        public void LevelTitleTick(float dt)
        {
            _levelTitleTimeAccumulator += dt;

            // The title fades the same way, starting from its initial opacity.
            if (_levelTitleTimeAccumulator > 4f)
            {
                _levelTitleSprite.Opacity = (byte)(_levelTitleSprite.Opacity - 1);
            }

            if (_levelTitleSprite.Opacity <= 0)
            {
                RemoveChild(_levelTitleSprite);
                Unschedule(LevelTitleTick);
            }
        }

        public void SetScore(int score)
        {
            // Remaining time bonus counts as negative score until it has been counted down, so the
            // shown score climbs as the bonus drains.
            score += _time.GetNegativeBonusScore();
            if (score != _scoreValue)
            {
                _scoreValue = score;
                _scoreBmLabel.Text = score.ToString();
            }
        }

        public void SetTime(float time, bool powerMode)
        {
            _time.SetTime(time, powerMode);
        }

        public void SetEnergy(float energy, bool isFrozen)
        {
            // Energy arrives as a fraction: 0.4 becomes 40, giving a bar at 40% width.
            _foodBar.SetPercentage(energy * 100f, isFrozen);
        }

        public void PauseGame(object sender)
        {
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
            SceneManager.Current.StartPauseScene();
        }
    }
}
