/*
 * A parallax layer that places the tile map's "Background" objects as hidden sprites on the
 * parallax node. The sprites are named with the "Objects" group's FilenameSprites format and each
 * object's gid, and the base Tick then scrolls and shows them.
 */
using CocosSharp;

namespace Obnelio.ToadsWorld.Layers.Game
{
    public class MountainLayer : ParallaxLayer
    {
        #region Constructors

        /// <summary>
        /// The body runs after the base constructor, so its 0.85 replaces the base default of 0.8.
        /// </summary>
        public MountainLayer(CCTileMap map, World world, CCLayer gameLayer) : base(map, world, gameLayer)
        {
            // The mountains scroll slower than the game layer
            ScrollingSpeed = 0.85f;

            var objects = map.ObjectGroupNamed("Objects");

            var filenameSprites = objects.Properties["FilenameSprites"];
            var background = map.ObjectGroupNamed("Background");

            foreach (var item in background.Objects)
            {
                int elementX = int.Parse(item["x"]);
                int elementY = 512 + int.Parse(item["y"]);
                int gid = int.Parse(item["gid"]);

                var child = new CCSprite(string.Format(filenameSprites, gid))
                {
                    Visible = false,
                    Position = new CCPoint(elementX, elementY)
                };

                ParallaxNode.AddChild(child, 0);
            }
            AddChild(ParallaxNode, 0);
        }

        #endregion
    }
}
