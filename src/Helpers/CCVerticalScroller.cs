/*
 * Moves a scroller vertically, either by one line or to an absolute y. The position is clamped
 * between ScrollTop and ScrollBottom, and PositionUpdated is raised after each move. Scroll passes
 * through SetPosition, so both paths share the same rules.
 */
using CocosSharp;
using System;

namespace Obnelio.ToadsWorld.Helpers
{
    public class CCVerticalScroller : CCScroller
    {
        public int ScrollTop { get; set; }
        public int ScrollBottom { get; set; }
        public int LineHeight { get; set; }
        public int RowsCount { get; set; }

        public override event EventHandler<EventArgs> PositionUpdated;

        public CCVerticalScroller(CCDrawNode scrollerBackground, CCRect backgroundPanelRectangle)
            : base(scrollerBackground, backgroundPanelRectangle)
        {
        }

        public override void Scroll(bool direction)
        {
            // A true direction adds LineHeight and a false direction subtracts it.
            SetPosition(Position.Y + (direction ? LineHeight : -LineHeight));
        }

        public override void SetPosition(float yPosition)
        {
            // With a RowsCount of 7 or fewer, the clamp is skipped and the position is pinned to
            // ScrollTop.
            if (RowsCount > 7)
            {
                // For example, with ScrollTop 0, ScrollBottom 300 and y 320, the result is 300.
                yPosition = Math.Min(ScrollBottom, Math.Max(ScrollTop, yPosition));
                Position = new CCPoint(0, yPosition);
            }
            else
            {
                Position = new CCPoint(0, ScrollTop);
            }
            PositionUpdated(this, new EventArgs());
        }
    }
}
