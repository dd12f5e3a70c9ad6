/*
 * Turns keyboard and gamepad events into a small set of abstract menu commands and applies them to
 * an ordered list of focusable nodes that a derived layer registers. Each event handler maps its
 * raw keys or buttons to an Input value and passes it to ProcessInput, which is the only place
 * where focus and activation state change. The two focus indexes carry state between calls: one
 * names the element focused now, the other the element that must lose focus on the next move.
 * Registration order is the navigation order, and clearing the list resets both indexes.
 */
using System.Linq;
using Obnelio.ToadsWorld.Helpers;
using CocosSharp;

namespace Obnelio.ToadsWorld.Layers.Menu
{
    public class MenuBaseInputLayer : CCLayer
    {
        /// <summary>
        /// Elements in insertion order; this order is the Up/Down navigation order.
        /// </summary>
        System.Collections.Generic.List<CCNode> _inputElements;

        /// <summary>
        /// -1 means nothing has focus yet; Select and sub-input commands are ignored until a move
        /// sets a real index.
        /// </summary>
        int _currentFocusIndex = -1;
        /// <summary>
        /// The element focused before the current move, kept so it can be blurred; -1 means there
        /// is nothing to blur.
        /// </summary>
        int _previousFocusIndex = -1;

        /// <summary>
        /// Both listeners are registered here, so a derived layer gets navigation without extra
        /// setup; events only act once elements have been added.
        /// </summary>
        public MenuBaseInputLayer()
        {
            _inputElements = new System.Collections.Generic.List<CCNode>();

            var listenerKeyboard = new CCEventListenerKeyboard();
            listenerKeyboard.OnKeyPressed = OnKeyPressed;
            AddEventListener(listenerKeyboard, this);

            var listenerGamepad = new CCEventListenerGamePad();
            listenerGamepad.OnDPadStatus = OnGamepadDPadStatus;
            listenerGamepad.OnButtonStatus = OnGamepadButtonStatus;
            AddEventListener(listenerGamepad, this);
        }

        /// <summary>
        /// Appends one node at the end of the navigation order; node types other than the five
        /// handled in ProcessInput can hold the focus index but get no visual change, sound or
        /// action.
        /// </summary>
        protected void AddInputElement(CCNode node)
        {
            _inputElements.Add(node);
        }

        protected void AddInputElements(params CCNode[] nodes)
        {
            _inputElements.AddRange(nodes);
        }

        /// <summary>
        /// Resets both indexes along with the list so no stale index can point past the end of a
        /// shorter list filled later.
        /// </summary>
        protected void RemoveAllInputElements()
        {
            _currentFocusIndex = -1;
            _previousFocusIndex = -1;
            _inputElements.Clear();
        }

        void OnKeyPressed(CCEventKeyboard keyEvent)
        {
            // This guard is needed: with an empty list a move would wrap to index 0 and then read
            // past the end of the list.
            if (_inputElements.Any())
            {
                Input input = Input.None;

                // Up/Down move between elements, Left/Right and PageUp/PageDown adjust the focused
                // element, Enter selects; End, Home and every other key stay None, which
                // ProcessInput ignores.
                switch (keyEvent.Keys)
                {
                    case CCKeys.Up:
                        input = Input.PreviousInput;
                        break;
                    case CCKeys.Down:
                        input = Input.NextInput;
                        break;
                    case CCKeys.PageUp:
                    case CCKeys.Left:
                        input = Input.PreviousSubInput;
                        break;
                    case CCKeys.PageDown:
                    case CCKeys.Right:
                        input = Input.NextSubInput;
                        break;
                    case CCKeys.Enter:
                        input = Input.Select;
                        break;
                    case CCKeys.End:
                        break;
                    case CCKeys.Home:
                        break;
                }

                ProcessInput(input);
            }            
        }

        void OnGamepadButtonStatus(CCEventGamePadButton buttonEvent)
        {
            if (_inputElements.Any())
            {
                Input input = Input.None;

                // Only the A button is mapped; any other button status yields None.
                if (buttonEvent.A == CCGamePadButtonStatus.Pressed)
                {
                    input = Input.Select;
                }

                ProcessInput(input);
            }
        }

        void OnGamepadDPadStatus(CCEventGamePadDPad dpadEvent)
        {
            if (_inputElements.Any())
            {
                Input input = Input.None;

                // The checks are ordered, so if several directions report Pressed in one event
                // only the first match (Down, then Up, Left, Right) is used.
                if (dpadEvent.Down == CCGamePadButtonStatus.Pressed)
                {
                    input = Input.NextInput;
                }
                else if (dpadEvent.Up == CCGamePadButtonStatus.Pressed)
                {
                    input = Input.PreviousInput;
                }
                else if (dpadEvent.Left == CCGamePadButtonStatus.Pressed)
                {
                    input = Input.PreviousSubInput;
                }
                else if (dpadEvent.Right == CCGamePadButtonStatus.Pressed)
                {
                    input = Input.NextSubInput;
                }

                ProcessInput(input);
            }
        }

        /// <summary>
        /// Applies one command: moves focus with wraparound, changes the focused element's value,
        /// or activates it. Each element type has its own focus, blur and action calls, chosen by a
        /// type check.
        /// </summary>
        void ProcessInput(Input input)
        {
            switch (input)
            {
                case Input.None:
                    break;
                case Input.NextInput:
                case Input.PreviousInput:
                    // Wraps at both ends. With 3 elements: from 2, next gives 3, which is past the
                    // last index and becomes 0; from the initial -1, previous gives -2 and becomes
                    // 2, so the first Up lands on the last element.
                    _currentFocusIndex += (input == Input.NextInput) ? 1 : -1;
                    if (_currentFocusIndex < 0)
                    {
                        _currentFocusIndex = _inputElements.Count - 1;
                    }
                    else if (_currentFocusIndex > _inputElements.Count - 1)
                    {
                        _currentFocusIndex = 0;
                    }

                    // The old element is blurred before the new one is focused; with a single
                    // element the old and new index are the same, so it is blurred and then
                    // focused again.
                    if (_previousFocusIndex != -1)
                    {
                        if (_inputElements[_previousFocusIndex] is CCMenuItem)
                        {
                            ((CCMenuItem)_inputElements[_previousFocusIndex]).Selected = false;
                        }
                        else if (_inputElements[_previousFocusIndex] is CCTextBox)
                        {
                            ((CCTextBox)_inputElements[_previousFocusIndex]).BlurFocus(true);
                        }
                        else if (_inputElements[_previousFocusIndex] is CCSliderControl)
                        {
                            ((CCSliderControl)_inputElements[_previousFocusIndex]).BlurFocus();
                        }
                        else if (_inputElements[_previousFocusIndex] is CCScroller)
                        {
                            ((CCScroller)_inputElements[_previousFocusIndex]).BlurFocus();
                        }
                        else if (_inputElements[_previousFocusIndex] is CCInputAssign)
                        {
                            ((CCInputAssign)_inputElements[_previousFocusIndex]).BlurFocus();
                        }
                    }

                    // The click sound plays only when the new element is one of the five known
                    // types.
                    if (_inputElements[_currentFocusIndex] is CCMenuItem)
                    {
                        CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
                        ((CCMenuItem)_inputElements[_currentFocusIndex]).Selected = true;
                    }
                    else if (_inputElements[_currentFocusIndex] is CCTextBox)
                    {
                        CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
                        ((CCTextBox)_inputElements[_currentFocusIndex]).SetFocus();
                    }
                    else if (_inputElements[_currentFocusIndex] is CCSliderControl)
                    {
                        CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
                        ((CCSliderControl)_inputElements[_currentFocusIndex]).SetFocus();
                    }
                    else if (_inputElements[_currentFocusIndex] is CCScroller)
                    {
                        CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
                        ((CCScroller)_inputElements[_currentFocusIndex]).SetFocus();
                    }
                    else if (_inputElements[_currentFocusIndex] is CCInputAssign)
                    {
                        CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
                        ((CCInputAssign)_inputElements[_currentFocusIndex]).SetFocus();
                    }

                    // Remembers the newly focused index so the next move blurs it.
                    _previousFocusIndex = _currentFocusIndex;

                    break;
                case Input.NextSubInput:
                case Input.PreviousSubInput:
                    // Sub-input needs a focused element; menu items and input-assign nodes ignore
                    // it.
                    if (_currentFocusIndex != -1)
                    {
                        if (_inputElements[_currentFocusIndex] is CCTextBox)
                        {
                            ((CCTextBox)_inputElements[_currentFocusIndex]).Keyboard.ToggleFocusedKey((input == Input.NextSubInput));
                        }
                        else if (_inputElements[_currentFocusIndex] is CCSliderControl)
                        {
                            var slider = ((CCSliderControl)_inputElements[_currentFocusIndex]);
                            // Each press moves the slider by 0.05; for example 0.50 becomes 0.45
                            // on Left or PageUp and 0.55 on Right or PageDown.
                            slider.SetValue(slider.GetValue() + ((input == Input.PreviousSubInput) ? -0.05f : 0.05f), false);
                        }
                        else if (_inputElements[_currentFocusIndex] is CCScroller)
                        {
                            var scroller = ((CCScroller)_inputElements[_currentFocusIndex]);
                            // Passes true for Right/PageDown and false for Left/PageUp.
                            scroller.Scroll(input == Input.NextSubInput);
                        }
                    }
                    break;
                case Input.Select:
                    // Select only acts on menu items, text boxes and input-assign nodes; sliders
                    // and scrollers have no select action here.
                    if (_currentFocusIndex != -1)
                    {
                        if (_inputElements[_currentFocusIndex] is CCMenuItem)
                        {
                            ((CCMenuItem)_inputElements[_currentFocusIndex]).Activate();
                        }
                        else if (_inputElements[_currentFocusIndex] is CCTextBox)
                        {
                            ((CCTextBox)_inputElements[_currentFocusIndex]).Keyboard.ActivateFocusedKey();
                        }
                        else if (_inputElements[_currentFocusIndex] is CCInputAssign)
                        {
                            ((CCInputAssign)_inputElements[_currentFocusIndex]).Activate();
                        }
                    }
                    break;
            }
        }
    }
}
