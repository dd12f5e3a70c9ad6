/*
 * A gradient layer that stores its own content size. It places its four quad vertices from
 * Position and that stored size rather than from the base class's size.
 */
using CocosSharp;

namespace Obnelio.ToadsWorld.Helpers
{
    public class CCLayerGradientWithCustomSize : CCLayerGradient
    {
        CCSize _contentSize;
        public override CCSize ContentSize
        {
            get { return _contentSize; }
            set
            {
                // Vertices are rebuilt only when the size actually changes. Until it is first set,
                // the size holds its default zero value.
                if (ContentSize != value)
                {
                    _contentSize = value;
                    UpdateVerticesPosition();
                }
            }
        }

        public CCLayerGradientWithCustomSize(
              CCColor4B start, CCColor4B end) :
              base(start, end)
        {

        }

        /// <summary>
        /// Vertex 0 sits at Position, 1 adds the width, 2 adds the height and 3 adds both. For
        /// example, Position (10,20) with size 100x50 gives (10,20), (110,20), (10,70) and
        /// (110,70).
        /// </summary>
        protected override void UpdateVerticesPosition()
        {
            SquareVertices[0].Position.X = Position.X;
            SquareVertices[0].Position.Y = Position.Y;

            SquareVertices[1].Position.X = SquareVertices[0].Position.X + _contentSize.Width;
            SquareVertices[1].Position.Y = SquareVertices[0].Position.Y;

            SquareVertices[2].Position.X = SquareVertices[0].Position.X;
            SquareVertices[2].Position.Y = SquareVertices[0].Position.Y + _contentSize.Height;

            SquareVertices[3].Position.X = SquareVertices[0].Position.X + _contentSize.Width;
            SquareVertices[3].Position.Y = SquareVertices[0].Position.Y + _contentSize.Height;
        }
    }
}
