/*
 * Draws a vertical gradient spanning the whole level, with top and bottom colors taken from the
 * tile map's Background object group, and moves itself every frame so it stays fixed on screen
 * while the game layer scrolls.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Helpers;
using System;

namespace Obnelio.ToadsWorld.Layers.Game
{
    public class BackgroundLayer : CCLayer
    {
        private CCLayer _gameLayer;
        private World _world;

        public BackgroundLayer(CCTileMap map, World world, CCLayer gameLayer)
        {
            _world = world;
            _gameLayer = gameLayer;

            var properties = map.ObjectGroupNamed("Background").Properties;

            // Colors
            var topColor = properties["topColor"].Split(' ');
            // Each color property holds three space-separated byte values for red, green and blue.
            // A missing entry or text that is not a byte throws during construction.
            var bottomColor = properties["bottomColor"].Split(' ');
            var gradient = new CCLayerGradientWithCustomSize(new CCColor4B(byte.Parse(topColor[0]), byte.Parse(topColor[1]), byte.Parse(topColor[2]), 0xFF), new CCColor4B(byte.Parse(bottomColor[0]), byte.Parse(bottomColor[1]), byte.Parse(bottomColor[2]), 0xFF));

            var sceneManager = SceneManager.Current;
            var resolution = sceneManager.GameView.DesignResolution;

            gradient.Position = new CCPoint(0, 0);
            gradient.ContentSize = new CCSize(resolution.Width * 1.5f, sceneManager.GetLevelHeightInPixels());
            AddChild(gradient);

            Schedule(Tick);
        }

        public void Tick(float dt)
        {
            // Cancels the game layer's horizontal scroll in that layer's own scale. For example, a
            // position of -300 at scale 2 gives an offset of 150.
            var offset = -_gameLayer.Position.X / _gameLayer.ScaleX;
            Position = new CCPoint(offset, Position.Y);
        }
    }
}
