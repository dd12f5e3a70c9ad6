/*
 * Keeps a child node scrolling at a fraction of the game layer's movement and, every frame, shows
 * only the children near the player. Subclasses fill ParallaxNode and add it; this class only
 * moves it and toggles visibility.
 */
using CocosSharp;

namespace Obnelio.ToadsWorld.Layers.Game
{
    public class ParallaxLayer : CCLayer
    {
        private CCLayer _gameLayer;
        private World _world;

        public float ScrollingSpeed { get; set; }
        public CCNode ParallaxNode { get; set; }

        #region Constructors

        public ParallaxLayer(CCTileMap map, World world, CCLayer gameLayer)
        {
            _world = world;
            _gameLayer = gameLayer;
            ScrollingSpeed = 0.8f;

            var objects = map.ObjectGroupNamed("Background");

            var properties = objects.Properties;

            ParallaxNode = new CCNode();

            Schedule(Tick);
        }

        #endregion

        #region Functionality

        public void Tick(float dt)
        {
            // Offset the parallax node by the game layer's scroll position, scaled by the scrolling speed
            float x = -_gameLayer.Position.X * ScrollingSpeed / _gameLayer.ScaleX;

            // Example: a game layer at x -1000 with ScaleX 2 and speed 0.8 gives x = 400. Only x
            // changes; y is kept.
            ParallaxNode.Position = new CCPoint(x, ParallaxNode.Position.Y);

            float playerPosition = _world.GetPlayerBodyPositionX();
            CCSizeI screenSize = SceneManager.Current.GameView.DesignResolution;
            float visibleScreenWidth = screenSize.Width / World.PTM_RATIO * 2;

            // Visibility tests each child's shifted x against twice the design width around the
            // player, the same window LevelLayer uses.
            if (ParallaxNode.Children != null)
            {
                foreach (CCNode element in ParallaxNode.Children)
                {
                    element.Visible = ((x + element.Position.X) / World.PTM_RATIO < playerPosition + visibleScreenWidth &&
                        (x + element.Position.X) / World.PTM_RATIO > playerPosition - visibleScreenWidth);
                }
            }
        }

        #endregion
    }
}
