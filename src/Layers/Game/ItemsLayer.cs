/*
 * Fills a game layer from two tile map object groups. The "Objects" group yields decorative pond
 * and ocean sprites. The "Items" group yields Item nodes built in the shared physics world with a
 * reference to the frog. Each object's kind comes from looking up its formatted sprite name in
 * Data/sprite_info.plist. A frog shadow is added between the two passes, and ItemGroups records a
 * count for each group id.
 */
using Box2D.Common;
using Box2D.Dynamics;
using CocosSharp;
using Obnelio.ToadsWorld.Objects.Frog;
using Obnelio.ToadsWorld.Objects.Items;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Layers.Game
{
    public class ItemsLayer : CCLayer
    {
        private Frog _frog;
        private FrogShadow _frogShadow;
        private World _world;
        /// <summary>
        /// Maps a group id to a count that starts at 0 for the first item of that group and gains 1
        /// for each further one, so a group of three items stores 2.
        /// </summary>
        public Dictionary<int, int> ItemGroups { get; set; }

        #region Constructors

        public ItemsLayer(CCTileMap map, World world, Frog frog)
        {
            _world = world;
            _frog = frog;
            ItemGroups = new Dictionary<int, int>();

            var spriteInfo = CCContentManager.SharedContentManager.Load<PlistDocument>("Data/sprite_info.plist")
                .Root.AsDictionary;

            // Objects
            var objects = map.ObjectGroupNamed("Objects");
            var filenameSprites = objects.Properties["FilenameSprites"];

            foreach (var item in objects.Objects)
            {
                int elementX = int.Parse(item["x"]);
                // Tile map object y is shifted by 512 into layer space, so a map y of -392 becomes
                // 120; every layer here uses the same shift and must keep it.
                int elementY = 512 + int.Parse(item["y"]);
                int gid = int.Parse(item["gid"]);
                // FilenameSprites is a format string taking the gid. The resulting name is both
                // the plist key and, for items, the sprite name handed to the item.
                string spriteName = string.Format(filenameSprites, gid);
                string type = spriteInfo[spriteName].AsString;

                // Only Pond and Ocean get art here; other kinds in this group are skipped.
                switch (type)
                {
                    case "Pond":
                        // Water art is chosen by gid and level, both shifted by one: gid 3 on
                        // level index 0 loads sprite_4_1.png.
                        var pond = new CCSprite($"sprite_{gid + 1}_{SceneManager.Current.GetCurrentLevel() + 1}.png")
                        {
                            Position = new CCPoint(elementX, elementY - 13.5f)
                        };
                        AddChild(pond, 0);
                        break;
                    case "Ocean":
                        // Oceans sit 19 below the object point rather than 13.5 like ponds, and
                        // are shifted sideways by the scene's PondOffset.
                        var ocean = new CCSprite($"sprite_{gid + 1}_{SceneManager.Current.GetCurrentLevel() + 1}.png")
                        {
                            Position = new CCPoint(elementX + SceneManager.Current.PondOffset, elementY - 19)
                        };
                        AddChild(ocean, 0);
                        break;
                }
            }

            // Added after the water sprites and before the items, all at z-order 0, so insertion
            // order decides where the shadow stacks between them.
            _frogShadow = new FrogShadow(_frog);
            AddChild(_frogShadow, 0);

            // Items
            var items = map.ObjectGroupNamed("Items");
            filenameSprites = items.Properties["FilenameSprites"];

            foreach (var item in items.Objects)
            {
                int elementX = int.Parse(item["x"]);
                int elementY = 512 + int.Parse(item["y"]);
                int gid = int.Parse(item["gid"]);
                string spriteName = string.Format(filenameSprites, gid);
                string type = spriteInfo[spriteName].AsString;

                Item element;
                // The plist type picks the Item subclass. Every listed one takes the same
                // position, sprite name, world and frog.
                switch (type)
                {
                    case "Mosquito":
                        element = new Mosquito(new CCPoint(elementX, elementY), spriteName, _world, _frog);
                        break;
                    case "Bee":
                        element = new Bee(new CCPoint(elementX, elementY), spriteName, _world, _frog);
                        break;
                    case "Dragonfly":
                        element = new Dragonfly(new CCPoint(elementX, elementY), spriteName, _world, _frog);
                        break;
                    case "CandyCane":
                        element = new CandyCane(new CCPoint(elementX, elementY), spriteName, _world, _frog);
                        break;
                    case "Soap":
                        element = new Soap(new CCPoint(elementX, elementY), spriteName, _world, _frog);
                        break;
                    case "Lemon":
                        element = new Lemon(new CCPoint(elementX, elementY), spriteName, _world, _frog);
                        break;
                    case "Cherries":
                        element = new Cherries(new CCPoint(elementX, elementY), spriteName, _world, _frog);
                        break;
                    case "Plum":
                        element = new Plum(new CCPoint(elementX, elementY), spriteName, _world, _frog);
                        break;
                    case "Balloon":
                        element = new Balloon(new CCPoint(elementX, elementY), spriteName, _world, _frog);
                        break;
                    default:
                        element = null;
                        break;
                }

                // Only objects with a groupid property take part in ItemGroups; the id is parsed
                // from the map string.
                if (item.ContainsKey("groupid"))
                {
                    element.GroupId = int.Parse(item["groupid"]);

                    if (!ItemGroups.ContainsKey(element.GroupId.Value))
                        ItemGroups.Add(element.GroupId.Value, 0);
                    else
                        ItemGroups[element.GroupId.Value]++;
                }

                AddChild(element, 0);
            }
        }

        #endregion
    }
}
