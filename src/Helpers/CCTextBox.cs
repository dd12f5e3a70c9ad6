/*
 * Implements an editable text field on a bitmap-font label. _text holds the content, and the
 * displayed Text adds a blinking underscore cursor while editing. A tap on the box sprite calls
 * SetFocus, which starts the blink timer and shows the attached CCKeyboard. A touch outside calls
 * BlurFocus, which stops the timer and restores the plain text. Input arrives from hardware keys
 * through OnKeyPressed, or from callers using Append and RemoveFromEnd.
 */
using System;
using CocosSharp;

namespace Obnelio.ToadsWorld.Helpers
{
    public class CCTextBox : CCLabel
    {
        private CCPoint _startTouchLocation;
        private bool _blinkState = false;
        private float _blinkAccumulator = 0;
        private string _text;
        private bool _isEditing;
        private CCSprite _textBoxSprite;
        public CCKeyboard Keyboard { get; set; }

        public CCTextBox(CCFontFNT fntFontConfig, string str, CCSprite textBoxSprite, CCKeyboard keyboard)
            : base(fntFontConfig, str, CCSize.Zero, CCLabelFormat.BitMapFont)
        {
            _text = str;
            _textBoxSprite = textBoxSprite;
            Keyboard = keyboard;
        }

        protected override void AddedToScene()
        {
            base.AddedToScene();

            CCEventListenerTouchOneByOne listener = new CCEventListenerTouchOneByOne();
            listener.IsSwallowTouches = true;
            listener.OnTouchBegan = OnTouchBegan;
            listener.OnTouchEnded = OnTouchEnded;
            AddEventListener(listener, this);

            CCEventListenerKeyboard keyboardListener = new CCEventListenerKeyboard();
            keyboardListener.OnKeyPressed = OnKeyPressed;
            AddEventListener(keyboardListener, this);
        }

        public void SetFocus()
        {
            _isEditing = true;
            // Runs BlinkCursor every 0.05 seconds, which also refreshes the display, so edits made
            // without forceUpdate appear within one tick.
            Schedule(BlinkCursor, 0.05f);

            Keyboard.Visible = true;
        }

        public void BlurFocus(bool hideKeyboard)
        {
            _isEditing = false;
            Unschedule(BlinkCursor);

            if (hideKeyboard)
            {
                Keyboard.Visible = false;
            }

            // Writing _text back removes a cursor that may still be showing.
            Text = _text;
        }

        private void BlinkCursor(float dt)
        {
            _blinkAccumulator += dt;
            // The cursor flips roughly every 0.5 seconds, after about ten 0.05-second ticks have
            // accumulated.
            if (_blinkAccumulator >= 0.5f)
            {
                _blinkState = !_blinkState;
                _blinkAccumulator = 0;
            }

            Text = _blinkState ? _text + "_" : _text;
        }

        private bool OnTouchBegan(CCTouch touch, CCEvent touchEvent)
        {
            // Hit testing uses the box sprite rather than the label, whose size follows the text.
            if (_textBoxSprite.BoundingBoxTransformedToWorld.ContainsPoint(touch.Location))
            {
                _startTouchLocation = touch.Location;
                return true;
            }

            // A touch outside ends editing but leaves the keyboard visible. Returning false leaves
            // the touch to other listeners.
            BlurFocus(false);

            return false;
        }

        private void OnTouchEnded(CCTouch touch, CCEvent touchEvent)
        {
            if (Math.Abs(_startTouchLocation.X - touch.Location.X) < 10 &&
                Math.Abs(_startTouchLocation.Y - touch.Location.Y) < 10)
            {
                SetFocus();
            }
        }

        private void OnKeyPressed(CCEventKeyboard keyEvent)
        {
            if (_isEditing)
            {
                if (keyEvent.Keys == CCKeys.Back)
                {
                    RemoveFromEnd(false);
                }

                // Alphabet or numeric keys
                if (keyEvent.Keys >= CCKeys.A && keyEvent.Keys <= CCKeys.Z ||
                    keyEvent.Keys >= CCKeys.D0 && keyEvent.Keys <= CCKeys.D9)
                {
                    // The key value is cast straight to a char, so the appended character is the
                    // one whose code equals the key value.
                    Append(((char)keyEvent.Keys).ToString(), false);
                }
            }
        }

        public void RemoveFromEnd(bool forceUpdate)
        {
            // Does nothing when the text is empty.
            if (_text.Length > 0)
            {
                _text = _text.Substring(0, _text.Length - 1);

                if (forceUpdate)
                {
                    Text = _text;
                }
            }
        }

        public void Append(string value, bool forceUpdate)
        {
            // Caps the content at 12 characters; appends beyond that are dropped without notice.
            if (_text.Length < 12)
            {
                _text = _text + value;

                if (forceUpdate)
                {
                    Text = _text;
                }
            }
        }

        public string GetText()
        {
            return _text;
        }

        public void SetText(string value)
        {
            _text = value;
            Text = _text;
        }
    }
}
