/*
 * Binds a keyboard key. After Activate, the next acceptable key press sets the label to the key's
 * enum name and passes that name to the callback, ending the wait.
 */
using CocosSharp;
using System;

namespace Obnelio.ToadsWorld.Helpers
{
    public class CCInputAssignKeyboardKey : CCInputAssign
    {
        private Action<string> _target;

        #region Constructors

        public CCInputAssignKeyboardKey(CCFontFNT fntFontConfig, string key, Action<string> target) :
            base(fntFontConfig, key)
        {
            _target = target;
            var keyboardListener = new CCEventListenerKeyboard
            {
                OnKeyPressed = OnKeyPressed
            };

            AddEventListener(keyboardListener, this);
        }

        #endregion

        #region Event handlers

        private void OnKeyPressed(CCEventKeyboard keyEvent)
        {
            if (WaitingForInput)
            {
                // Escape cancels the assignment
                if (keyEvent.Keys == CCKeys.Escape)
                {
                    WaitingForInput = false;
                    return;
                }

                // Pause and the four arrow keys cannot be bound. Pressing one plays no sound and
                // leaves the label blinking and waiting for another key.
                if (!(keyEvent.Keys == CCKeys.Pause ||
                    keyEvent.Keys == CCKeys.Left ||
                    keyEvent.Keys == CCKeys.Right ||
                    keyEvent.Keys == CCKeys.Up ||
                    keyEvent.Keys == CCKeys.Down))
                {
                    CCAudioEngine.SharedEngine.PlayEffect(@"Sounds/sound_menu_button.wav", false);
                    Text = keyEvent.Keys.ToString();
                    // The callback receives the CCKeys member name as a string, the same text
                    // shown on the label.
                    _target(keyEvent.Keys.ToString());
                    WaitingForInput = false;
                }
            }
        }

        #endregion

        #region Override functionality

        public override void Activate()
        {
            CCAudioEngine.SharedEngine.PlayEffect(@"Sounds/sound_menu_button.wav", false);
            WaitingForInput = true;
        }

        #endregion
    }
}
