/*
 * Empty layer anchored at its bottom-left corner, so its position and scale work from the origin.
 */
using CocosSharp;

namespace Obnelio.ToadsWorld.Layers.Game
{
    public class GameLayer : CCLayer
    {
        public GameLayer()
        {
            AnchorPoint = new CCPoint(0f, 0f);
        }
    }
}
