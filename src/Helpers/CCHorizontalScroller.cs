/*
 * Moves a scroller horizontally, either by whole pages or to an absolute x. The position is
 * clamped between two bounds, and PositionUpdated is raised after each move. Scroll passes through
 * SetPosition, so both paths share the same clamp.
 */
using CocosSharp;
using System;

namespace Obnelio.ToadsWorld.Helpers
{
    public class CCHorizontalScroller : CCScroller
    {
        public float ScrollLeft { get; set; }
        public float ScrollRight { get; set; }
        public float PageWidth { get; set; }

        public override event EventHandler<EventArgs> PositionUpdated;

        public CCHorizontalScroller(CCDrawNode scrollerBackground, CCRect backgroundPanelRectangle)
            : base(scrollerBackground, backgroundPanelRectangle)
        {
        }

        public override void Scroll(bool direction)
        {
            // A true direction subtracts PageWidth and a false direction adds it.
            SetPosition(Position.X + (direction ? -PageWidth : PageWidth));
        }

        public override void SetPosition(float xPosition)
        {
            // Keeps x within [ScrollRight, ScrollLeft]. For example, with ScrollLeft 0,
            // ScrollRight -600 and x -700, the result is -600.
            xPosition = Math.Min(ScrollLeft, Math.Max(ScrollRight, xPosition));
            Position = new CCPoint(xPosition, 0);
            PositionUpdated(this, new EventArgs());
        }
    }
}
