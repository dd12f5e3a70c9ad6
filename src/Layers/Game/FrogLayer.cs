/*
 * Owns the player frog and its PowerMode and SuperFlowMode companions, and turns touch, keyboard
 * and gamepad input into pushes on the frog's physics body. Each input handler reduces its event
 * to a jump flag and a move flag and passes them to OnInputReceived or OnInputLost, which set or
 * clear _touchJump and _touchMove. The per-frame Tick reads those flags, adjusts the body's linear
 * velocity and then damps vertical speed; it does nothing once the frog is dead. Touches are split
 * by screen half, and the user's control setting swaps the halves.
 */
using Box2D.Common;
using CocosSharp;
using Obnelio.ToadsWorld.Objects.Frog;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Layers.Game
{
    public class FrogLayer : CCLayer
    {
        private Frog _frog;
        private PowerMode _powerMode;
        private SuperFlowMode _superFlowMode;
        private bool _touchJump;
        private bool _touchMove;

        public Frog Frog
        {
            get { return _frog; }
            set { _frog = value; }
        }

        /// <summary>
        /// Set only by move input, never by jump input alone.
        /// </summary>
        public bool HasLayerBeenTouched { get; private set; }

        public FrogLayer(World world)
        {
            // Frog, Powermode and SuperFlowMode created
            _frog = new Frog(world);
            _powerMode = new PowerMode(_frog);
            _superFlowMode = new SuperFlowMode(_frog);

            // Added as children
            AddChild(_frog);
            AddChild(_powerMode);
            AddChild(_superFlowMode);

            HasLayerBeenTouched = false;

            var listenerTouchAllAtOnce = new CCEventListenerTouchAllAtOnce();
            listenerTouchAllAtOnce.OnTouchesBegan = OnTouchesBegan;
            listenerTouchAllAtOnce.OnTouchesEnded = OnTouchesEnded;
            AddEventListener(listenerTouchAllAtOnce, this);

            // Input
            var listenerKeyboard = new CCEventListenerKeyboard();
            listenerKeyboard.OnKeyPressed = OnKeyPressed;
            listenerKeyboard.OnKeyReleased = OnKeyReleased;
            AddEventListener(listenerKeyboard, this);

            var listenerGamepad = new CCEventListenerGamePad();
            listenerGamepad.OnButtonStatus = OnGamepadButtonStatus;
            AddEventListener(listenerGamepad, this);

            // Runs every frame; the velocity changes in Tick are scaled by the frame time.
            Schedule(Tick);
        }

        public void Tick(float dt)
        {
            if (_frog.IsDead)
            {
                return;
            }
            
            // Scales the tuned per-frame steps to frame time: at 60 fps dt is about 0.0167, giving
            // a factor of about 1.33.
            var factor = dt * 80f;

            if (_touchJump)
            {
                // Lift is added only while the frog is not falling and is below a ceiling of 6 on
                // land or 3 while swimming; the push grows with the distance below that ceiling.
                if (!_frog.IsFalling)
                {
                    b2Vec2 frogVelocity = _frog.FrogBody().LinearVelocity;

                    if (_frog.FrogBody().Position.y < 6.0f && !_frog.IsSwimming)
                    {
                        // At y = 4 on land with factor 1.33, this adds 1.33 * 2 * 0.066 ≈ 0.18 to
                        // the vertical speed.
                        frogVelocity.y += factor * (6.0f - _frog.FrogBody().Position.y) * 0.33f * 0.2f;
                        _frog.FrogBody().LinearVelocity = frogVelocity;
                    }

                    if (_frog.FrogBody().Position.y < 3.0f && _frog.IsSwimming)
                    {
                        frogVelocity.y += factor * (3.0f - _frog.FrogBody().Position.y) * 0.33f * 0.2f;
                        _frog.FrogBody().LinearVelocity = frogVelocity;
                    }
                }
            }

            if (_touchMove)
            {
                var frogVelocity = _frog.FrogBody().LinearVelocity;
                // At 60 fps this adds about 0.2 per frame until the cap of 7 is reached.
                frogVelocity.x += factor * 0.15f;
                if (frogVelocity.x > 7.0f)
                {
                    frogVelocity.x = 7.0f;
                }
                _frog.FrogBody().LinearVelocity = frogVelocity;
            }

            var velocity = _frog.FrogBody().LinearVelocity;
            // Vertical speed is damped every frame, whether or not jump is held: at 60 fps about
            // 99.2% is kept per frame.
            velocity.y *= (1f - dt * 0.5f);
            _frog.FrogBody().LinearVelocity = velocity;
        }

        private void OnTouchesBegan(List<CCTouch> touches, CCEvent touchEvent)
        {
            var jump = false;
            var move = false;

            // Any touch in the jump half sets jump and every other touch sets move, so one event
            // can set both.
            foreach (var touch in touches)
            {
                if (IsJumpControl(touch))
                {
                    jump = true;
                }
                else
                {
                    move = true;
                }
            }

            OnInputReceived(jump, move);
        }

        private void OnTouchesEnded(List<CCTouch> touches, CCEvent touchEvent)
        {
            var jump = false;
            var move = false;

            // Ending a touch clears its side's flag even if another finger still rests on that
            // side.
            foreach (var touch in touches)
            {
                if (IsJumpControl(touch))
                {
                    jump = true;
                }
                else
                {
                    move = true;
                }
            }

            OnInputLost(jump, move);
        }

        private void OnKeyPressed(CCEventKeyboard keyEvent)
        {
            // A key press sets only the flag whose configured key matches; other keys set neither.
            OnInputReceived(keyEvent.Keys == SettingsManager.Current.KeyboardKeyJump, keyEvent.Keys == SettingsManager.Current.KeyboardKeyMove);
        }

        private void OnKeyReleased(CCEventKeyboard keyEvent)
        {
            OnInputLost(keyEvent.Keys == SettingsManager.Current.KeyboardKeyJump, keyEvent.Keys == SettingsManager.Current.KeyboardKeyMove);
        }

        private void OnGamepadButtonStatus(CCEventGamePadButton buttonEvent)
        {
            // Reads the configured buttons' statuses from the event. Both calls below run for each
            // event, so Pressed sets a flag and Released clears it.
            var jumpButtonStatus = (CCGamePadButtonStatus)(SettingsManager.Current.GamepadButtonJump.GetValue(buttonEvent));
            var moveButtonStatus = (CCGamePadButtonStatus)(SettingsManager.Current.GamepadButtonMove.GetValue(buttonEvent));

            OnInputReceived(jumpButtonStatus == CCGamePadButtonStatus.Pressed, moveButtonStatus == CCGamePadButtonStatus.Pressed);
            OnInputLost(jumpButtonStatus == CCGamePadButtonStatus.Released, moveButtonStatus == CCGamePadButtonStatus.Released);
        }

        private void OnInputReceived(bool jump, bool move)
        {
            if (jump)
            {
                _touchJump = true;
            }

            if (move)
            {
                HasLayerBeenTouched = true;
                _touchMove = true;
            }
            // Runs for every input routed here, including events that set no flag, such as a press
            // of an unbound key or a gamepad release.
            _frog.SetNotInSoap();
        }

        private void OnInputLost(bool jump, bool move)
        {
            if (jump)
            {
                _touchJump = false;
            }

            if (move)
            {
                _touchMove = false;
            }
        }

        /// <summary>
        /// Splits at half the design width: jump is the left half by default and the right half
        /// when controls are switched. A touch exactly on the midline, such as x = 240 on a
        /// 480-wide design, counts as move in both modes.
        /// </summary>
        private bool IsJumpControl(CCTouch touch)
        {
            var location = touch.Location;
            var resolution = SceneManager.Current.GameView.DesignResolution;

            if (!SettingsManager.Current.UserControlSwitched)
            {
                if (location.X < resolution.Width / 2)
                {
                    return true;
                }
            }
            else
            {
                if (location.X > resolution.Width / 2)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
