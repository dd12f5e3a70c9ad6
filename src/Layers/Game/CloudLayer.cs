/*
 * Builds a parallax layer scrolling at 0.75 speed that holds one hidden sprite for each object in
 * the map's Clouds group, with each image name made by formatting the Objects group's
 * FilenameSprites pattern with the object's gid.
 */
using CocosSharp;

namespace Obnelio.ToadsWorld.Layers.Game
{
    public class CloudLayer : ParallaxLayer
    {
        public CloudLayer(CCTileMap map, World world, CCLayer gameLayer) : base(map, world, gameLayer)
        {
            ScrollingSpeed = 0.75f;
            var filenameSprites = map.ObjectGroupNamed("Objects").Properties["FilenameSprites"];
            var objectGroup = map.ObjectGroupNamed("Clouds");

            foreach (var item in objectGroup.Objects)
            {
                int x = int.Parse(item["x"]);
                // Every cloud is placed 512 pixels higher than its map y.
                int y = 512 + int.Parse(item["y"]);
                int gid = int.Parse(item["gid"]);

                var sprite = new CCSprite(string.Format(filenameSprites, gid));
                sprite.Visible = false;
                sprite.Position = new CCPoint(x, y);
                ParallaxNode.AddChild(sprite);
            }

            AddChild(ParallaxNode);
        }
    }
}
