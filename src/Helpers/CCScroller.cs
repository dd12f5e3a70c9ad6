/*
 * Abstract scroll control that leaves scrolling, positioning and the PositionUpdated event to
 * subclasses. The base class only redraws a shared background draw node to show focus.
 */
using CocosSharp;
using System;

namespace Obnelio.ToadsWorld.Helpers
{
    public abstract class CCScroller : CCNode
    {
        private readonly CCDrawNode _scrollerBackground;
        private readonly CCRect _backgroundPanelRectangle;

        public abstract event EventHandler<EventArgs> PositionUpdated;

        #region Constructors

        public CCScroller(CCDrawNode scrollerBackground, CCRect backgroundPanelRectangle)
        {
            _scrollerBackground = scrollerBackground;
            _backgroundPanelRectangle = backgroundPanelRectangle;
        }

        #endregion

        #region Abstract methods

        public abstract void Scroll(bool direction);
        public abstract void SetPosition(float position);

        #endregion

        #region Focus indicator

        public void SetFocus()
        {
            // Clearing first keeps redraws from piling up. Focused means a dark grey fill with a
            // 2-unit border of colour (245,177,153).
            _scrollerBackground.Clear();
            _scrollerBackground.ContentSize = _backgroundPanelRectangle.Size;
            _scrollerBackground.DrawRect(_backgroundPanelRectangle, new CCColor4B(20, 20, 20, 255), 2,
                new CCColor4B(245, 177, 153, 255));
        }

        public void BlurFocus()
        {
            // The blurred state is a plain black fill with no border, over the same rectangle.
            _scrollerBackground.Clear();
            _scrollerBackground.ContentSize = _backgroundPanelRectangle.Size;
            _scrollerBackground.DrawRect(_backgroundPanelRectangle, new CCColor4B(00, 00, 00, 255));
        }

        #endregion
    }
}
