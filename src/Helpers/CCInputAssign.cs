/*
 * Shows an input binding as a bitmap-font label scaled to 0.45 of the scene font scale. It gives
 * subclasses a waiting state that makes the label blink until a key or button arrives. Subclasses
 * enter that state in Activate and clear it once input comes in. SetFocus stretches the label
 * vertically, and BlurFocus restores the height and ends any wait.
 */
using CocosSharp;

namespace Obnelio.ToadsWorld.Helpers
{
    public abstract class CCInputAssign : CCLabel
    {
        private bool _waitingForInput;
        private bool _blinkState;

        #region Properties

        /// <summary>
        /// Setting true runs BlinkInput every 0.5 s, swapping opacity between 64 and 255. Setting
        /// false stops it and restores 255, so the label never stays dimmed after the wait ends.
        /// </summary>
        protected bool WaitingForInput
        {
            get => _waitingForInput;
            set
            {
                _waitingForInput = value;

                if (_waitingForInput)
                {
                    Schedule(BlinkInput, 0.5f);
                }
                else
                {
                    Unschedule(BlinkInput);
                    Opacity = 255;
                }
            }
        }

        #endregion

        #region Constructors

        public CCInputAssign(CCFontFNT fntFontConfig, string str) : base(fntFontConfig, str, CCSize.Zero,
            CCLabelFormat.BitMapFont)
        {
            ScaleX = 0.45f * SceneManager.Current.FontScale;
            ScaleY = 0.45f * SceneManager.Current.FontScale;
        }

        #endregion

        #region Abstract functionality

        public abstract void Activate();

        #endregion

        #region Protected functionality

        private void BlinkInput(float dt)
        {
            _blinkState = !_blinkState;

            if (_blinkState)
                Opacity = 64;
            else
                Opacity = 255;
        }

        #endregion

        #region Public functionality

        public void SetFocus()
        {
            ScaleY = 0.65f * SceneManager.Current.FontScale;
        }

        public void BlurFocus()
        {
            ScaleY = 0.45f * SceneManager.Current.FontScale;
            WaitingForInput = false;
        }

        #endregion
    }
}
