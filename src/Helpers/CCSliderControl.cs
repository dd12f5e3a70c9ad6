/*
 * Implements a horizontal slider from a bar sprite and a knob sprite, reporting a value from 0 to
 * 1 through the target callback. The constructor adds the bar as child 0 and the knob as child 1,
 * and every method finds them by those indices. Dragging moves the knob between _minX and _maxX
 * without updating the value. Only OnTouchesEnded converts the knob position to a value and calls
 * back, while SetValue goes the other way and places the knob from a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CocosSharp;

namespace Obnelio.ToadsWorld.Helpers
{
    public class CCSliderControl : CCNode
    {
        private float _minX;
        private float _maxX;
        private float _value;
        private Action<object, float> _target;
        /// <summary>
        /// Set when a touch begins on the bar, so moves and ends belonging to touches that started
        /// elsewhere are ignored.
        /// </summary>
        private bool _isTouchForThis = false;

        public CCSliderControl(CCSprite sliderBar, CCSprite slider, Action<object, float> target)
        {
            sliderBar.Position = new CCPoint(sliderBar.ContentSize.Width / 2, sliderBar.ContentSize.Height / 2);
            AddChild(sliderBar);

            var sliderSize = slider.ContentSize;
            // The knob centre is kept half a knob width inside each end of the bar. A 200-wide bar
            // with a 20-wide knob gives a range of 10 to 190.
            _minX = sliderSize.Width / 2;
            _maxX = sliderBar.ContentSize.Width - sliderSize.Width / 2;
            slider.Position = new CCPoint(_minX, sliderBar.ContentSize.Height / 2);
            slider.Color = new CCColor3B(200, 200, 200);
            AddChild(slider);

            ContentSize = new CCSize(sliderBar.ContentSize.Width, slider.ContentSize.Height);

            _target = target;
            CCEventListenerTouchAllAtOnce listener = new CCEventListenerTouchAllAtOnce();
            listener.OnTouchesBegan = OnTouchesBegan;
            listener.OnTouchesMoved = OnTouchesMoved;
            listener.OnTouchesEnded = OnTouchesEnded;
            AddEventListener(listener, this);
        }

        /// <summary>
        /// Highlights the knob in white, the same colour used while it is dragged; BlurFocus
        /// restores the idle grey.
        /// </summary>
        public void SetFocus()
        {
            ((CCSprite)Children[1]).Color = CCColor3B.White;
        }

        public void BlurFocus()
        {
            ((CCSprite)Children[1]).Color = new CCColor3B(200, 200, 200);
        }

        public float GetValue()
        {
            return _value;
        }

        /// <summary>
        /// Clamps to 0..1 and maps the value linearly onto the knob range. With the 10 to 190
        /// range, 0.25 puts the knob at 10 + 0.25 * 180 = 55. Passing setInitialValue as true
        /// positions the knob without calling the target.
        /// </summary>
        public void SetValue(float newValue, bool setInitialValue)
        {
            if (newValue < 0)
            {
                newValue = 0;
            }
            if (newValue > 1)
            {
                newValue = 1;
            }

            _value = newValue;

            CCSprite slider = ((CCSprite)Children[1]);
            CCPoint position = slider.Position;
            position.X = _minX + newValue * (_maxX - _minX);
            slider.Position = position;

            if (!setInitialValue)
            {
                _target(this, _value);
            }
        }

        private CCPoint LocationFromTouch(CCTouch touch)
        {
            CCRect boundingBox = BoundingBoxTransformedToWorld;
            // Converts a world touch into the node's own coordinates by subtracting the origin of
            // its world bounding box, the space the children are positioned in.
            return new CCPoint(touch.Location.X - boundingBox.Origin.X, touch.Location.Y - boundingBox.Origin.Y);
        }

        private bool IsTouchForThis(CCPoint touchLocation)
        {
            // Tests against the bar's bounds in the node's coordinates, so the whole bar, not just
            // the knob, accepts a touch.
            return ((CCSprite)Children[0]).BoundingBox.ContainsPoint(touchLocation);
        }

        private void OnTouchesBegan(List<CCTouch> touches, CCEvent touchEvent)
        {
            // Only the first touch in the batch is considered.
            CCPoint touchLocation = LocationFromTouch(touches.First());

            _isTouchForThis = IsTouchForThis(touchLocation);

            // The knob jumps to the touch, clamped to the range, and is highlighted. _value stays
            // unchanged until the touch ends.
            if (_isTouchForThis)
            {
                CCSprite slider = ((CCSprite)Children[1]);
                slider.Color = CCColor3B.White;
                CCPoint position = slider.Position;
                position.X = touchLocation.X;

                if (position.X < _minX)
                {
                    slider.Position = new CCPoint(_minX, slider.Position.Y);
                }
                else if (position.X > _maxX)
                {
                    slider.Position = new CCPoint(_maxX, slider.Position.Y);
                }
                else
                {
                    slider.Position = position;
                }
            }
        }

        private void OnTouchesMoved(List<CCTouch> touches, CCEvent touchEvent)
        {
            if (_isTouchForThis)
            {
                float touchX = LocationFromTouch(touches.First()).X;
                CCSprite slider = ((CCSprite)Children[1]);
                if (touchX < _minX)
                {
                    slider.Position = new CCPoint(_minX, slider.Position.Y);
                }
                else if (touchX > _maxX)
                {
                    slider.Position = new CCPoint(_maxX, slider.Position.Y);
                }
                else
                {
                    CCPoint position = slider.Position;
                    position.X = touchX;
                    slider.Position = position;
                }
            }
        }

        private void OnTouchesEnded(List<CCTouch> touches, CCEvent touchEvent)
        {
            if (_isTouchForThis)
            {
                CCSprite slider = ((CCSprite)Children[1]);
                slider.Color = new CCColor3B(200, 200, 200);

                // Inverts the SetValue mapping: a knob at 55 in the 10 to 190 range gives (55 -
                // 10) / 180 = 0.25.
                _value = (slider.Position.X - _minX) / (_maxX - _minX);
                _target(this, _value);

                _isTouchForThis = false;
            }
        }
    }
}
