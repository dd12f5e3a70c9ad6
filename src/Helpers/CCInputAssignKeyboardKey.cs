/*
 * Keyboard version of the rebinding label. While WaitingForInput is set, a key press does one of
 * three things. Escape cancels the wait. Pause and the arrow keys are ignored. Any other key
 * becomes the new binding: it is shown by its enum name and passed to the target callback.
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

        private void OnKeyPressed(CCEventKeyboard obj)
        {
            if (WaitingForInput)
            {
                // Escape cancels the assignment
                if (obj.Keys == CCKeys.Escape)
                {
                    // The label keeps its previous text and the callback is not called.
                    WaitingForInput = false;
                    return;
                }

                // Pause and the four arrow keys are refused without ending the wait, so another
                // key can still be pressed.
                if (!(obj.Keys == CCKeys.Pause ||
                    obj.Keys == CCKeys.Left ||
                    obj.Keys == CCKeys.Right ||
                    obj.Keys == CCKeys.Up ||
                    obj.Keys == CCKeys.Down))
                {
                    CCAudioEngine.SharedEngine.PlayEffect(@"Sounds/sound_menu_button.wav", false);
                    // The same enum name is shown and reported, so the label and the stored
                    // binding match.
                    Text = obj.Keys.ToString();
                    _target(obj.Keys.ToString());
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
