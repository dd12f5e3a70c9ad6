/*
 * Binds a gamepad button. After Activate, the next press of A, B, X, Y or a shoulder button
 * becomes the label text and is passed by name to the callback given at construction, which ends
 * the wait. Presses that come while not waiting are ignored.
 */
using CocosSharp;
using System;

namespace Obnelio.ToadsWorld.Helpers
{
    public class CCInputAssignGamepadButton : CCInputAssign
    {
        private Action<string> _target;

        #region Constructors

        public CCInputAssignGamepadButton(CCFontFNT fntFontConfig, string button, Action<string> target) :
            base(fntFontConfig, button)
        {
            _target = target;
            var gamePadListener = new CCEventListenerGamePad
            {
                OnButtonStatus = OnGamepadButtonStatus
            };

            AddEventListener(gamePadListener, this);
        }

        #endregion

        #region Event handlers

        private void OnGamepadButtonStatus(CCEventGamePadButton buttonEvent)
        {
            if (WaitingForInput)
            {
                // Buttons are tested in a fixed order and the first pressed one wins, so an event
                // with both A and X pressed binds A. An event with none of the listed buttons
                // pressed leaves the wait running.
                string button = null;

                if (buttonEvent.A == CCGamePadButtonStatus.Pressed)
                {
                    button = "A";
                }
                else if (buttonEvent.B == CCGamePadButtonStatus.Pressed)
                {
                    button = "B";
                }
                else if (buttonEvent.X == CCGamePadButtonStatus.Pressed)
                {
                    button = "X";
                }
                else if (buttonEvent.Y == CCGamePadButtonStatus.Pressed)
                {
                    button = "Y";
                }
                else if (buttonEvent.LeftShoulder == CCGamePadButtonStatus.Pressed)
                {
                    button = "LeftShoulder";
                }
                else if (buttonEvent.RightShoulder == CCGamePadButtonStatus.Pressed)
                {
                    button = "RightShoulder";
                }

                if (button != null)
                {
                    CCAudioEngine.SharedEngine.PlayEffect(@"Sounds/sound_menu_button.wav", false);
                    Text = button;
                    // The callback gets the same name shown on the label, such as "LeftShoulder".
                    _target(button);
                    WaitingForInput = false;
                }
            }
        }

        #endregion

        #region Override functionality

        /// <summary>
        /// Plays the menu sound and starts the blinking wait. The binding stays open until a listed
        /// button is pressed or BlurFocus clears it.
        /// </summary>
        public override void Activate()
        {
            CCAudioEngine.SharedEngine.PlayEffect(@"Sounds/sound_menu_button.wav", false);
            WaitingForInput = true;
        }

        #endregion
    }
}
