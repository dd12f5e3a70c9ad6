/*
 * Draws an on-screen keyboard of 29 text labels over a black background and turns taps or
 * focus-driven activation into CCKeyboardEvent callbacks. InitKeyboard adds the background first
 * and then one label per key in row order. SetKeyboard, ToggleFocusedKey and ActivateFocusedKey
 * all index Children by that same order, offset by one for the background. Touches come through a
 * one-by-one listener registered in AddedToScene: a tap inside claims the touch, and a touch
 * outside hides the keyboard. Switching between letters and symbols rewrites label texts in place,
 * so a key is identified by what its label currently shows.
 */
using System;
using CocosSharp;

namespace Obnelio.ToadsWorld.Helpers
{
    public class CCKeyboard : CCNode
    {
        /// <summary>
        /// Equals the label count 10 + 9 + 7 + 3 and bounds the focus index in ToggleFocusedKey.
        /// </summary>
        private const int _totalKeys = 29;
        private Action<CCKeyboardEvent> _keyboardAction;
        private string[][] _keyboard;
        private string[][] _keyboardAlt;
        private CCPoint _startTouchLocation;
        /// <summary>
        /// Index into the key labels in creation order, -1 while no key has focus. The matching
        /// child sits at this index plus one.
        /// </summary>
        private int _currentFocusIndex = -1;
        private int _previousFocusIndex = -1;

        public CCKeyboard(CCFontFNT fntFontConfig, Action<CCKeyboardEvent> keyboardAction)
        {
            _keyboardAction = keyboardAction;

            // Both layouts must keep the same row lengths, because SetKeyboard rewrites the
            // existing labels by position instead of creating new ones.
            _keyboard = new string[][]
            {
                new string[] { "Q", "W", "E", "R", "T", "Y", "U", "I", "O", "P" },
                new string[] { "A", "S", "D", "F", "G", "H", "J", "K", "L" },
                new string[] { "Z", "X", "C", "V", "B", "N", "M" },
                new string[] { "&123", "SPACE", "BACK" }
            };

            _keyboardAlt = new string[][]
            {
                new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" },
                new string[] { "@", "#", "$", "%", "&", "*", "(", ")", "-" },
                new string[] { "!", ";", ":", "'", "\"", "?", "/" },
                new string[] { "ABC", "SPACE", "BACK" }
            };

            InitKeyboard(fntFontConfig);
        }

        protected override void AddedToScene()
        {
            CCEventListenerTouchOneByOne listener = new CCEventListenerTouchOneByOne();
            listener.IsSwallowTouches = true;
            listener.OnTouchBegan = OnTouchBegan;
            listener.OnTouchEnded = OnTouchEnded;
            AddEventListener(listener, this);
        }

        private void InitKeyboard(CCFontFNT fntFontConfig)
        {
            const int keySize = 26;
            const int padding = 10;

            // With 26-point keys and 10-point padding this gives a 280 by 124 area, ten keys wide
            // and four rows high.
            ContentSize = new CCSize(10 * keySize + 2 * padding, 4 * keySize + 2 * padding);

            var background = new CCDrawNode();
            background.ContentSize = ContentSize;
            background.AnchorPoint = new CCPoint(0.5f, 0.5f);
            background.Position = new CCPoint(ContentSize.Width / 2, ContentSize.Height / 2);
            background.DrawRect(new CCRect(0, 0, ContentSize.Width, ContentSize.Height), CCColor4B.Black);
            AddChild(background);

            for (int i = 0; i < _keyboard.Length; i++)
            {
                if (i < 3) // Print first 3 rows with equal width keys
                {
                    for (int j = 0; j < _keyboard[i].Length; j++)
                    {
                        var keyLabel = new CCLabel(fntFontConfig, _keyboard[i][j], CCSize.Zero, CCLabelFormat.BitMapFont);
                        keyLabel.AnchorPoint = new CCPoint(0.5f, 0);
                        // Shorter rows are centred by shifting them half a key per missing key.
                        // For the 9-key row the shift is (10 - 9) * 26 / 2 = 13, so its first key
                        // sits at x = 0 + 13 + 13 + 10 = 36. Rows are placed top-down, with row 0
                        // at y = 3 * 26 + 10 = 88.
                        keyLabel.Position = new CCPoint(
                                j * keySize + (10 - _keyboard[i].Length) * keySize / 2 + keySize / 2 + padding,
                                (_keyboard.Length - i - 1) * keySize + padding
                        );
                        keyLabel.Scale = 0.5f * SceneManager.Current.FontScale;
                        AddChild(keyLabel);
                    }
                }
                else // Print last row with &123, SPACE, BACK keys
                {
                    var keyLabel = new CCLabel(fntFontConfig, _keyboard[i][0], CCSize.Zero, CCLabelFormat.BitMapFont);
                    keyLabel.AnchorPoint = new CCPoint(0.5f, 0);
                    // The three bottom keys are centred at about one sixth, one half and five
                    // sixths of the 260-point key area: 1.667 * 26 + 10 ≈ 53, then 140, then about
                    // 227.
                    keyLabel.Position = new CCPoint(1.667f * keySize + padding, padding);
                    keyLabel.Scale = 0.5f * SceneManager.Current.FontScale;
                    AddChild(keyLabel);

                    keyLabel = new CCLabel(fntFontConfig, _keyboard[i][1], CCSize.Zero, CCLabelFormat.BitMapFont);
                    keyLabel.AnchorPoint = new CCPoint(0.5f, 0);
                    keyLabel.Position = new CCPoint(5 * keySize + padding, padding);
                    keyLabel.Scale = 0.5f * SceneManager.Current.FontScale;
                    AddChild(keyLabel);

                    keyLabel = new CCLabel(fntFontConfig, _keyboard[i][2], CCSize.Zero, CCLabelFormat.BitMapFont);
                    keyLabel.AnchorPoint = new CCPoint(0.5f, 0);
                    keyLabel.Position = new CCPoint(8.333f * keySize + padding, padding);
                    keyLabel.Scale = 0.5f * SceneManager.Current.FontScale;
                    AddChild(keyLabel);
                }
            }
        }

        private void SetKeyboard(bool alt)
        {
            var keyboard = alt ? _keyboardAlt : _keyboard;
            // Starts at 1 to skip the background, which InitKeyboard added as the first child.
            var childIndex = 1;

            for (int i = 0; i < keyboard.Length; i++)
            {
                for (int j = 0; j < keyboard[i].Length; j++)
                {
                    var keyLabel = (CCLabel)Children[childIndex];

                    // Only set the first key in the last row, SPACE and BACK stay the same
                    if (!(i == 3 && j != 0))
                    {
                        keyLabel.Text = keyboard[i][j];
                    }

                    childIndex++;
                }
            }
        }

        private bool OnTouchBegan(CCTouch touch, CCEvent touchEvent)
        {
            // Claiming the touch here is what lets OnTouchEnded run for it. The listener also
            // swallows it, so nodes beneath do not see it.
            if (Visible && BoundingBoxTransformedToWorld.ContainsPoint(touch.Location))
            {
                _startTouchLocation = touch.Location;

                return true;
            }

            // Any touch outside the keyboard, or any touch while it is already hidden, hides it
            // and leaves the touch to other listeners.
            Visible = false;

            return false;
        }

        private void OnTouchEnded(CCTouch touch, CCEvent touchEvent)
        {
            // Counts as a tap only if the finger moved less than 10 points on both axes, so a drag
            // across the keyboard presses nothing.
            if (Math.Abs(_startTouchLocation.X - touch.Location.X) < 10 &&
                Math.Abs(_startTouchLocation.Y - touch.Location.Y) < 10)
            {
                // The background is a CCDrawNode and is skipped. The first label whose world
                // bounds contain the point wins.
                foreach (CCNode child in Children)
                {
                    if (child is CCLabel)
                    {
                        if (child.BoundingBoxTransformedToWorld.ContainsPoint(touch.Location))
                        {
                            KeyboardAction(((CCLabel)child).Text);
                            return;
                        }
                    }
                }
            }
        }

        private void KeyboardAction(string key)
        {
            var keyboardEvent = new CCKeyboardEvent();

            switch (key)
            {
                // The mode keys only relabel the keys. The callback below still runs for them,
                // with neither PrintChar nor SpecialChar set.
                case "&123":
                    SetKeyboard(true);
                    break;

                case "ABC":
                    SetKeyboard(false);
                    break;

                case "SPACE":
                    keyboardEvent.PrintChar = " ";
                    break;

                // BACK is passed on as the SpecialChar "BACK" rather than printed.
                case "BACK":
                    keyboardEvent.SpecialChar = key;
                    break;

                default:
                    keyboardEvent.PrintChar = key;
                    break;
            }

            _keyboardAction(keyboardEvent);
        }

        public void ToggleFocusedKey(bool goToNextKey)
        {
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav", false);

            // Moves focus one key forward or back through the 29 labels in creation order,
            // wrapping at both ends: moving forward from 28 goes to 0.
            _currentFocusIndex += goToNextKey ? 1 : -1;
            if (_currentFocusIndex < 0)
            {
                // The first press backward from the unfocused state (-1) lands on the last key,
                // because -2 wraps to the last index.
                _currentFocusIndex = _totalKeys - 1;
            }
            else if (_currentFocusIndex > _totalKeys - 1)
            {
                _currentFocusIndex = 0;
            }

            // The previously focused label is shrunk back to the normal 0.5 scale before the new
            // one is enlarged to 0.6.
            if (_previousFocusIndex != -1)
            {
                ((CCLabel)Children[_previousFocusIndex + 1]).Scale = 0.5f * SceneManager.Current.FontScale;
            }

            ((CCLabel)Children[_currentFocusIndex + 1]).Scale = 0.6f * SceneManager.Current.FontScale;

            _previousFocusIndex = _currentFocusIndex;
        }

        public void ActivateFocusedKey()
        {
            // Does nothing until ToggleFocusedKey has focused a key. The label's current text
            // decides the action, so it follows the active layout.
            if (_currentFocusIndex != -1)
            {
                CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav", false);
                KeyboardAction(((CCLabel)Children[_currentFocusIndex + 1]).Text);
            }
        }
    }
}
